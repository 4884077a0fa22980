/*
 * Wraps a System.Threading.Timer so ticking can be paused and resumed without losing its place in
 * the cycle, and reports every state change through AfterStateChange. OnTick records when each
 * tick fired and when the next one is due. Wait uses that due time to store the delay that
 * remains, and GoOn starts a new timer with that delay. Pausing, stopping and changing the period
 * each dispose the current Timer and build a fresh one rather than adjusting it.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace VALRELIO.Workflow.Designer.Common
{
    public class TimerExpand
    {
        /// <summary>
        /// UnStart means no live timer, and Waiting means paused with the remaining delay kept in
        /// periodForLastTick.
        /// </summary>
        public enum TimerState
        {
            UnStart,
            Waiting,
            Running
        }
        private TimerCallback callback;
        private object state;
        private long dueTime;
        private long period;
        private Timer timer;

        private TimerState _state = TimerState.UnStart;

        public TimerState State
        {
            get { return _state; }
            private set
            {
                // Setting the same value again raises no event, so listeners see only real
                // transitions.
                if (_state == value)
                {
                    return;
                }

                var oldState = _state;
                _state = value;
                if (AfterStateChange != null)
                {
                    AfterStateChange(oldState, _state);
                }
            }
        }



        public Action<TimerState, TimerState> AfterStateChange { get; set; }


        DateTime nextTickTime;
        DateTime tickTime;
        /// <summary>
        /// Milliseconds left until the next tick at the moment Wait ran; GoOn uses it as the new
        /// due time.
        /// </summary>
        long periodForLastTick = 0;
        public TimerExpand(TimerCallback callback, object state, long dueTime = 1000, long period = 1000)
        {
            this.callback = callback;
            this.state = state;
            this.dueTime = dueTime;
            this.period = period;
            State = TimerState.Running;
            timer = new Timer(OnTick, this.state, this.dueTime, this.period);

        }

        /// <summary>
        /// Builds the object without a timer, so Start must be called before any tick happens.
        /// </summary>
        public TimerExpand(TimerCallback callback, object state, long period = 1000)
        {
            this.callback = callback;
            this.state = state;
            this.period = period;
        }

        public void Start()
        {
            if (State != TimerState.UnStart)
            {
                return;
            }

            State = TimerState.Running;
            // A due time of 0 makes the first tick fire at once.
            timer = new Timer(OnTick, state, 0, period);
        }

        public void Stop()
        {
            if (State == TimerState.UnStart)
            {
                return;
            }

            Dispose();
        }

        public void GoOn()
        {
            if (State != TimerState.Waiting)
            {
                return;
            }

            State = TimerState.Running;
            timer = new Timer(OnTick, state, periodForLastTick, period);
        }


        public void Wait()
        {
            if (State != TimerState.Running)
            {
                return;
            }

            // TimerDispose passes through UnStart, so AfterStateChange fires twice here: first
            // Running to UnStart, then UnStart to Waiting.
            TimerDispose();
            State = TimerState.Waiting;
            TimeSpan s = new TimeSpan(nextTickTime.Ticks);
            TimeSpan h = new TimeSpan(DateTime.Now.Ticks);
            TimeSpan t = s.Subtract(h);
            // With a 1000 ms period and the last tick 300 ms ago, this stores about 700. An
            // overdue tick would give a negative value, which is clamped to 0.
            periodForLastTick = Math.Max(0L, (long)t.TotalMilliseconds);
        }

        public void ChangePeriod(long period)
        {
            this.period = period;
            // When the timer is not running, Waiting included, a new timer starts with the full
            // new period as its first delay.
            if (State != TimerState.Running)
            {
                State = TimerState.Running;
                timer = new Timer(OnTick, state, this.period, this.period);
                return;
            }

            Stop();
            TimeSpan s = new TimeSpan(tickTime.Ticks);
            TimeSpan h = new TimeSpan(DateTime.Now.Ticks);
            TimeSpan t = h.Subtract(s);
            long offset = (long)t.TotalMilliseconds;
            State = TimerState.Running;
            // Keeps the time already spent since the last tick. With a new period of 1000 and 300
            // ms elapsed, the first tick comes after 700 ms. If more than the period has passed,
            // it fires at once.
            timer = new Timer(OnTick, state, offset > this.period ? 0 : this.period - offset, this.period);
        }
    
        private void OnTick(object state)
        {
            // Ticks that arrive from a timer that is being disposed during a pause or stop are
            // ignored here.
            if (State != TimerState.Running)
            {
                return;
            }

            tickTime = DateTime.Now;
            nextTickTime = DateTime.Now.AddMilliseconds(period);
            if (callback != null)
                callback(state);
        }

        public void TimerDispose()
        {
            State =  TimerState.UnStart;
            if (timer != null)
                timer.Dispose();
        }

        ~TimerExpand()
        {
            Dispose();
        }

        public void Dispose()
        {
            TimerDispose();
            // Clearing the field makes later TimerDispose calls skip the null-checked Dispose.
            timer = null;
        }
    }
}
