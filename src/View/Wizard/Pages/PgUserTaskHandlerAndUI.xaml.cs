/*
 * Wizard page for a user task's UI and its handler rule. On load it passes the task's UI to
 * controlUI and picks a rule to edit. That is the first existing rule, or a new default rule when
 * the task has none. Save stores the handler grid, and adds a new rule to the task only once the
 * rule has at least one executor range.
 */
using System.Windows;
using System.Windows.Controls;

using System.Linq;
using VALRELIO.Workflow.Process.Entities;
using VALRELIO.Workflow.Process.Tasks;
using VALRELIO.Workflow.Process.Rules;
namespace VALRELIO.Workflow.Designer
{
    public partial class PgUserTaskHandlerAndUI : WizardSetp
    {
        public UserTask ReceiveUserTask { get; set; }

        private UserRule currentSelRule;
        /// <summary>
        /// True while currentSelRule is a new rule that has not yet been added to the task.
        /// </summary>
        private bool isCreateUserRule;
        public PgUserTaskHandlerAndUI()
        {
            InitializeComponent();
            controlGridHandler.ShowLabelTitle = true;
            this.Loaded += new RoutedEventHandler(UserTaskStepHandler_Loaded);
        }

        private void UserTaskStepHandler_Loaded(object sender, RoutedEventArgs e)
        {
            // With no task or no rule list the page stays empty, and currentSelRule stays null.
            if (ReceiveUserTask == null || ReceiveUserTask.UserRules == null)
            {
                return;
            }
            controlUI.ReceiveUI = ReceiveUserTask.UI;
            if (ReceiveUserTask.UserRules.Count <= 0)
            {
                currentSelRule = new UserRule();
                currentSelRule.Name = "执行规则1";
                currentSelRule.ID = "userRule1";
                isCreateUserRule = true;
            }
            else
            {
                Rule firstRule = ReceiveUserTask.UserRules.FirstOrDefault();
                if (firstRule != null)
                {
                    // If the first rule is not a UserRule, the cast gives null and the handler
                    // grid is not filled.
                    currentSelRule = firstRule as UserRule;
                }

            }
            if (currentSelRule != null)
            {
                controlGridHandler.InitData(currentSelRule.Executors, currentSelRule.ExecutorRanges);                
            }
        }

        public override void Save()
        {
            controlGridHandler.Save();
            // A new rule with no executor ranges is not added, so a later Save can still add it
            // once ranges exist. The flag is cleared so the rule is added only once.
            if (isCreateUserRule && currentSelRule.ExecutorRanges.Count() > 0)
            {
                ReceiveUserTask.UserRules.Add(currentSelRule);
                isCreateUserRule = false;
            }
        }
    }
}
