/*
 * Holds effects that wait a number of selections before playing: AddEffect starts or restarts an
 * effect's countdown from its delayed value, and each Update counts every entry down and plays,
 * with true, those that reach zero.
 */
using NorviVo.Engine.Effects;
using System.Collections.Generic;

namespace NorviVo.Engine
{
    public class EffectsQueue
    {
        class Info
        {
            public Effect effect { get; set; }
            public byte turnsLeft { get; set; }

            public Info(Effect effect, byte turnsLeft)
            {
                this.effect = effect;
                this.turnsLeft = turnsLeft;
            }
        }

        List<Info> m_infos;


        public EffectsQueue()
        {
            m_infos = new List<Info>();
        }


        public void AddEffect(Effect effect)
        {
            bool effectExists = false;
            for (int i = 0; i < m_infos.Count; i++)
            {
                // An effect already queued keeps its one entry and its countdown restarts, so it
                // is never queued twice.
                if (m_infos[i].effect == effect)
                {
                    m_infos[i].turnsLeft = effect.delayed;
                    effectExists = true;
                    break;
                }
            }

            if (!effectExists)
            {
                m_infos.Add(new Info(effect, effect.delayed));
            }
        }

        public void Update()
        {
            // Iterating backwards lets RemoveAt run without skipping the entry after a removed
            // one.
            for (int i = m_infos.Count - 1; i >= 0; i--)
            {
                m_infos[i].turnsLeft--;

                if (m_infos[i].turnsLeft <= 0)
                {
                    m_infos[i].effect.Play(true);
                    m_infos.RemoveAt(i);
                }
            }
        }
    }
}
