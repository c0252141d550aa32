using System.Collections.Generic;
using UnityEngine;

namespace NorviVo.Engine
{
    /// <summary>
    /// 
    /// Each counter is represented as a reference int holder that you can reach with your script thanks to
    /// its own identifier (hash) using this class.
    /// </summary>
    public class Counters
    {
        /// <summary>
        /// Holds a counter's value with its overflow rule, 'c' for clamp and 'l' for loop between
        /// min and max.
        /// </summary>
        class CounterBehavior
        {
            public CounterBehavior(int value, char behavior, int min, int max)
            {
                this.value = value;
                this.behavior = behavior;
                this.min = min;
                this.max = max;
            }


            // Number available to the programmer, used to create dynamic content and complex logic.
            public int value { get; set; }
            public char behavior { get; set; }
            public int min { get; set; }
            public int max { get; set; }


            public void SetValue(int value, char operatorToUse)
            {
                // Do operation on this counter's value using argument value.
                switch (operatorToUse)
                {
                    case '+':
                        this.value += value;
                        break;
                    case '-':
                        this.value -= value;
                        break;
                    case '*':
                        this.value *= value;
                        break;
                    case '÷':
                        this.value /= value;
                        break;
                    case '=':
                        this.value = value;
                        break;
                    default:
                        break;
                }
                
                // Runs after every operation, so the range holds for each result.
                ApplyBehavior();
            }

            void ApplyBehavior()
            {
                switch (behavior)
                {
                    case 'c': // Clamp
                        value = Mathf.Clamp(value, min, max);
                        break;
                    case 'l': // Loop
                        if (value < min)
                        {
                            // Wraps below min: min 0, max 9, value -1 becomes 9. Only one wrap, so
                            // -12 becomes -3.
                            value = max - (min - (value + 1));
                        }
                        else if (value > max)
                        {
                            // Wraps above max: min 0, max 9, value 10 becomes 0. Only one wrap, so
                            // 25 becomes 15.
                            value = min + ((value - 1) - max);
                        }
                        break;
                    default:
                        break;
                }
            }
        }


        Dictionary<int, CounterBehavior> m_counters;


        public Counters()
        {
            m_counters = new Dictionary<int, CounterBehavior>();
        }


        /// <summary>
        /// Add a counter to the story.
        /// </summary>
        public void AddCounter(int hash, int value, bool valueIsCounter, char behavior = 'n', int min = 0, int max = 0)
        {
            // A key declared twice keeps its first value and only logs a warning.
            if (m_counters.ContainsKey(hash))
            {
                Debug.LogWarning("The key " + hash + " is already used to declare a counter." +
                    "Choose another key to declare a new counter.");
                return;
            }

            if (valueIsCounter)
            {
                // The value is read as another counter's hash; a missing counter gives 0.
                value = GetValueOf(value);
            }

            m_counters.Add(hash, new CounterBehavior(value, behavior, min, max));
        }

        /// <summary>
        /// Update a counter's value to the story.
        /// </summary>
        public void UpdateCounter(int hash, int value, bool valueIsCounter, char operatorToUse = '+')
        {
            if (valueIsCounter)
            {
                // Resolved before the existence check, so an auto-created counter also gets the
                // referenced value.
                value = GetValueOf(value);
            }

            if (!m_counters.ContainsKey(hash))
            {
                // An unknown counter is created with the value as is and rule 'n', ignoring the
                // operator.
                AddCounter(hash, value, false);
                return;
            }

            m_counters[hash].SetValue(value, operatorToUse);
        }

        /// <summary>
        /// Removes a counter,
        /// </summary>
        public void RemoveCounter(int hash)
        {
            if (m_counters.ContainsKey(hash))
            {
                m_counters.Remove(hash);
            }
        }

        /// <summary>
        /// Tries to retrieve a counter's value by its hash. If the counter
        /// can't be found, returns a false.
        /// </summary>
        public bool GetCountervalue(int hash, out int value)
        {
            // -1 is also a valid counter value, so callers must check the return value.
            value = -1;

            if (!m_counters.ContainsKey(hash))
            {
                return false;
            }

            value = m_counters[hash].value;
            return true;
        }

        public Dictionary<int, float> GetAllCounters()
        {
            Dictionary<int, float> dicoCounters = new Dictionary<int, float>();
            foreach (var item in m_counters)
            {
                // Values are widened to float in the copy; the counters stay unchanged.
                dicoCounters.Add(item.Key, item.Value.value);
            }

            return dicoCounters;
        }

        int GetValueOf(int value)
        {
            // Missing references count as 0.
            return m_counters.ContainsKey(value) ?
                m_counters[value].value :
                0;
        }
    }
}
