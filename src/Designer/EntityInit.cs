/*
 * Builds workflow entity references from business metadata. InitEntity attaches one Entity, made
 * from a metadata entity's alias and name, to a node or to the shared process.
 * GetEntityEnventOperationParm turns an event's first argument into the text of an expression that
 * yields a string key.
 */
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;


namespace VALRELIO.Workflow.Designer
{
    public class EntityInit
    {
        public static void InitEntity(SimpleEntity simpleEntity, SimpleEntity simpleEvents, Node node = null)
        {
            
            if (simpleEntity == null)
            {
                return;
            }
            // Ref takes the metadata Name. The entity is added only while the target list is
            // empty, so repeated calls never add a second one.
            Entity item = new Entity();
            item.Alias = simpleEntity.Alias;
            item.Ref = simpleEntity.Name;
            if (node != null)
            {
                if (node.Entities.Count <= 0)
                {
                    node.Entities.Add(item);
                }
            }
            else
            {
                // Without a node, the target is the process held by AppStatic.FlowChartObject, so
                // that object and its process must already exist.
                if (AppStatic.FlowChartObject.process.Entities.Count <= 0)
                {
                    AppStatic.FlowChartObject.process.Entities.Add(item);
                }
            }
        }


        public static string GetEntityEnventOperationParm(string entityName, SimpleEntity simpleEvents)
        {
            if (string.IsNullOrEmpty(entityName) || simpleEvents == null || simpleEvents.Arguments == null || simpleEvents.Arguments.Count <= 0)
            {
                return null;
            }
            string dataParm = null;
            // Only the first argument counts, and types match case-insensitively. For example, an
            // argument id of type Long gives "id.ToString()", and an entity or dotted type gives
            // "id.EntityKey.Value.ToString()"; any other type leaves null.
            if (simpleEvents.Arguments[0].Type.ToLower() == "long".ToLower())
            {
                dataParm = simpleEvents.Arguments[0].Name + ".ToString()";
            }
            else if (simpleEvents.Arguments[0].Type.ToLower() == "string".ToLower())
            {
                dataParm = simpleEvents.Name + "." + simpleEvents.Arguments[0].Name;
            }
            else if (simpleEvents.Arguments[0].Type.ToLower() == entityName.ToLower())
            {
                dataParm = simpleEvents.Arguments[0].Name + ".EntityKey.Value.ToString()";
            }
            else if (simpleEvents.Arguments[0].Type.ToLower().IndexOf(".") >= 0)
            {
                dataParm = simpleEvents.Arguments[0].Name + ".EntityKey.Value.ToString()";
            }
            return dataParm;
        }
    }
}
