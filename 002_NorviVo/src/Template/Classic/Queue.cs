/*
 * Holds story events as hash and parameter pairs and runs them one at a time: the head either
 * waits for PressInput or for a delay counted in Update, as the EventsHandler created from engine
 * settings decides. ExecuteEvent runs the QueueEvent subclass instance whose hash matches, drops
 * the head, asks the handler for the next head's mode and delay, and calls WaitForInput(true) when
 * input is needed. While noDelay is set Add and Insert run events at once instead of queuing them,
 * and pause stops both Update and PressInput from advancing.
 */
using Helper.Utilities;
using NorviVo.Engine;
using NorviVo.Template.Classic.QueueEvents;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorviVo.Template.Classic
{
    public class Queue : FictionStateObject, IRecoveryBehavior
    {
        #region Classes

        /// <summary>
        /// One queued event: hash picks the QueueEvent to run and parameters are passed to its
        /// Execute.
        /// </summary>
        public class QueueObject
        {
            public QueueObject(int hash, object[] parameters)
            {
                this.hash = hash;
                this.parameters = parameters;
            }

            #region Properties

            public int hash
            {
                get;
                set;
            }

            public object[] parameters
            {
                get;
                set;
            }

            #endregion

            #region Overriden

            public override string ToString()
            {
                string log = hash.ToString();

                // Each parameter must be non-null, or ToString throws NullReferenceException.
                for (int i = 0; i < parameters.Length; i++)
                {
                    log += "\n - " + parameters[i].ToString();
                }

                return log;
            }

            #endregion
        }

        #endregion

        #region Enumerators

        /// <summary>
        /// Input waits for PressInput; Time waits m_value seconds counted in Update.
        /// </summary>
        public enum Mode { Input, Time, }

        #endregion

        #region Properties

        /// <summary>
        /// Set by OnStartRecovery and cleared by OnEndRecovery; while true, events bypass the
        /// queue.
        /// </summary>
        public bool noDelay
        {
            get;
            set;
        }

        /// <summary>
        /// While true, Update does not count time and PressInput is ignored, but Add and Insert
        /// still queue.
        /// </summary>
        public bool pause
        {
            get;
            set;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Called when an input is required to start a sequence. The boolean passed determines if it has to activate or deactivate input presses.
        /// </summary>
        public Action<bool> WaitForInput          = null;

        /// <summary>
        /// Pending events; index 0 is the head, the one m_mode and m_value apply to.
        /// </summary>
        private List<QueueObject> m_queue         = null;

        private EventsHandler     m_handler       = null;
        private Mode              m_mode          = Mode.Input;

        /// <summary>
        /// Seconds the head waits in Time mode, written by the handler's GetMode.
        /// </summary>
        private float             m_value         = 0.0f;
        private float             m_timer         = 0.0f;

        private QueueEvent[]      m_events        = null;

        /// <summary>
        /// Seconds since the last executed event; starting at 1.0 makes the first Add count as
        /// coming after an idle gap.
        /// </summary>
        private float             m_resetTimer    = 1.0f;

        #endregion

        #region Messages

        void Awake()
        {
            m_queue = new List<QueueObject>();
            m_timer = 0.0f;
        }

        void Start()
        {
            // Each QueueEvent subclass in Assembly-CSharp is instantiated once; ExecuteEvent
            // searches this array by hash.
            m_events = AppUtility.GetSubClassInstancesOf<QueueEvent>("Assembly-CSharp");
            // The "Events Handler" setting must hold a Type deriving from EventsHandler, otherwise
            // the as cast leaves m_handler null.
            m_handler = Activator.CreateInstance((Type)EngineSettings.instance.fields["Events Handler"]) as EventsHandler;
        }

        void Update()
        {
            //Only used when not recovering.
            m_resetTimer += Time.deltaTime;

            // Input mode advances only through PressInput, so Update returns without counting.
            if(pause == true || m_mode == Mode.Input || m_queue.Count == 0)
            {
                return;
            }

            m_timer += Time.deltaTime;

            // Example: with m_value 1.5 at 60 frames per second, the head runs about 90 frames
            // after the timer was reset.
            if(m_timer >= m_value)
            {
                m_timer = 0.0f;
                ExecuteEvent(m_queue[0]);
            }
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Called when a recovery is started.
        /// </summary>
        public void OnStartRecovery()
        {
            noDelay = true;
        }

        /// <summary>
        /// Called when a recovery ended.
        /// </summary>
        public void OnEndRecovery()
        {
            noDelay = false;
        }

        /// <summary>
        /// Adds a new event to the queue.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="parameters"></param>
        public void Add(int hash, params object[] parameters)
        {
            // Under noDelay the event runs immediately and never enters the queue.
            if (noDelay == true)
            {
                ExecuteEvent(hash, parameters);
            }
            else
            {
                m_queue.Add(new QueueObject(hash, parameters));

                // Only a queue that was empty needs its mode chosen here; later adds wait behind
                // the head, whose successor's mode ExecuteEvent sets.
                if (m_queue.Count == 1)
                {
                    // After more than 0.2 seconds without an event, the new head runs on the next
                    // unpaused Update with no delay; otherwise the handler chooses its mode and
                    // time since the last event counts toward the delay. Example: an Add 0.1 s
                    // after an event, with a 0.5 s delay, starts m_timer at 0.1, so the head runs
                    // 0.4 s later.
                    if(m_resetTimer > 0.2f)
                    {
                        m_mode = Mode.Time;
                        m_value = 0.0f;
                        m_timer = 0.0f;
                    }
                    else
                    {
                        m_mode = m_handler.GetMode(m_queue[0], out m_value);
                        m_timer = m_resetTimer;

                        if (m_mode == Mode.Input && WaitForInput != null)
                        {
                            WaitForInput(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Insert a new event to the queue as the first event.
        /// </summary>
        public void Insert(int hash, params object[] parameters)
        {
            if(noDelay == true)
            {
                ExecuteEvent(hash, parameters);
            }
            else if (m_queue.Count == 0)
            {
                // Into an empty queue an insert is an add, which sets the mode for the new head.
                Add(hash, parameters);
            }
            else
            {
                // The new head keeps the mode and m_value chosen for the old head, since neither
                // is recomputed here.
                m_queue.Insert(0, new QueueObject(hash, parameters));
            }
        }

        /// <summary>
        /// Presses input.
        /// </summary>
        public void PressInput()
        {
            if(pause == true)
            {
                return;
            }

            // A press counts only when a head waits in Input mode; presses in Time mode or on an
            // empty queue are ignored.
            if (m_queue.Count > 0 && m_mode == Mode.Input)
            {
                if (WaitForInput != null)
                {
                    // Input is switched off before the event runs, because ExecuteEvent turns it
                    // back on if the next head also waits for input.
                    WaitForInput(false);
                }

                ExecuteEvent(m_queue[0]);
            }
        }

        private void ExecuteEvent(QueueObject evt)
        {
            ExecuteEvent(evt.hash, evt.parameters);
        }

        private void ExecuteEvent(int hash, object[] parameters)
        {
            // Only the first QueueEvent with a matching hash runs; an unknown hash runs nothing
            // but is still recorded and, when queued, removed.
            for (int i = 0; i < m_events.Length; i++)
            {
                if (hash == m_events[i].hash)
                {
                    m_events[i].Execute(parameters);
                    break;
                }
            }

            // Every executed hash is recorded on the handler, including events run immediately
            // under noDelay, before the next GetMode call.
            m_handler.lastEventHash = hash;

            // Under noDelay the event was never queued, so the head is left in place.
            if (noDelay == false)
            {
                m_queue.RemoveAt(0);
            }

            if (m_queue.Count > 0)
            {
                // The handler returns the new head's mode and writes its delay into m_value.
                m_mode = m_handler.GetMode(m_queue[0], out m_value);

                if (m_mode == Mode.Input && WaitForInput != null)
                {
                    WaitForInput(true);
                }
            }

            // Marks the time of this event; Add compares the time since with 0.2 seconds.
            m_resetTimer = 0.0f;
        }

        /// <summary>
        /// Joins each queued event's text with newlines; an empty queue gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string log = string.Empty;

            for(int i = 0; i < m_queue.Count; i++)
            {
                if(string.IsNullOrEmpty(log) == false)
                {
                    log += "\n";
                }

                log += m_queue[i].ToString();
            }

            return log;
        }

        #endregion
    }
}
