/*
 * Tracks, for each tag hash, which of up to 32 players hold the tag as a bitmask, bit i for player
 * i, plus a second mask of players banned from it. Adding a tag strips the banned bits, and
 * banning also removes the tag from those players. Story reads the result through ContainsAllTags
 * to decide which objects are valid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorviVo.Engine
{
    public class Tags
    {
        public Dictionary<int, int> activeTags => m_activeTags;

        // Permet de savoir si une noeud/phrase est accessible
        Dictionary<int, int> m_activeTags;
        /// <summary>
        /// Ban masks only grow; no method here clears a ban.
        /// </summary>
        Dictionary<int, int> m_banTags;

        readonly int m_startHash = Animator.StringToHash("Start");


        public Tags()
        {
            m_activeTags = new Dictionary<int, int>();
            m_banTags = new Dictionary<int, int>();
        }


        /// <summary>
        /// Example: mask 0b011 with banned 0b010 stores 0b001 for a new tag, and an existing 0b100
        /// becomes 0b101. A new tag whose result is 0 is not stored, while an existing entry keeps
        /// its key even if the result is 0.
        /// </summary>
        public void AddTag(int tag, PlayersMask mask)
        {
            // Retrieving forbidden tags/players
            int bannedPlayers = 0;
            m_banTags.TryGetValue(tag, out bannedPlayers);

            int value;
            if (m_activeTags.TryGetValue(tag, out value))
            {
                value = (value | mask.value) & ~(bannedPlayers);
                m_activeTags[tag] = value;
            }
            else
            {
                value = mask.value & ~(bannedPlayers);
                if (value != 0)
                {
                    m_activeTags.Add(tag, value);
                }
            }
        }

        public void AddTags(int[] tags, PlayersMask mask)
        {
            if (tags == null)
                return;

            for (int i = 0; i < tags.Length; i++)
            {
                AddTag(tags[i], mask);
            }
        }

        public void RemoveTag(int tag, PlayersMask mask)
        {
            RemoveTag(tag, mask.value);
        }

        /// <summary>
        /// Clears the given player bits and drops the key once no player holds the tag: 0b101 minus
        /// players 0b001 leaves 0b100.
        /// </summary>
        public void RemoveTag(int tag, int players)
        {
            int value;
            if (m_activeTags.TryGetValue(tag, out value))
            {
                // Inverse the mask to get unwanted channels
                value &= ~players;
                if (value == 0)
                {
                    m_activeTags.Remove(tag);
                }
                else
                {
                    m_activeTags[tag] = value;
                }
            }
        }

        public void RemoveTags(int[] tags, PlayersMask mask)
        {
            if (tags == null)
                return;

            for (int i = 0; i < tags.Length; i++)
            {
                RemoveTag(tags[i], mask);
            }
        }

        /// <summary>
        /// Bans accumulate by OR. On an existing ban, the tag is removed for the whole accumulated
        /// mask, otherwise for the new mask, and later AddTag calls can no longer grant it to those
        /// players.
        /// </summary>
        public void BanTag(int tag, PlayersMask mask)
        {
            int value;
            if (m_banTags.TryGetValue(tag, out value))
            {
                value |= mask.value;
                m_banTags[tag] = value;
                RemoveTag(tag, value);
            }
            else
            {
                m_banTags.Add(tag, mask.value);
                RemoveTag(tag, mask);
            }
        }

        public void BanTags(int[] tags, PlayersMask mask)
        {
            if (tags == null)
                return;

            for (int i = 0; i < tags.Length; i++)
            {
                BanTag(tags[i], mask);
            }
        }


        /// <summary>
        /// Player 2 tests bit 1 &lt;&lt; 2 = 4; an inverse tag passes only when the player lacks
        /// the tag.
        /// </summary>
        public bool ContainsTag(Tag tag, int player)
        {
            bool containsTag;

            int value;
            if (m_activeTags.TryGetValue(tag.hash, out value))
            {
                containsTag = (value & (1 << player)) != 0;
            }
            else
            {
                containsTag = false;
            }

            if (!tag.inverse)
                return containsTag;

            return !containsTag;
        }

        /// <summary>
        /// A null list passes, and the Start tag is skipped whatever its inverse flag, so roots
        /// never need Start to be active.
        /// </summary>
        public bool ContainsAllTags(Tag[] tags, int player)
        {
            if (tags == null)
                return true;

            for (int i = 0; i < tags.Length; i++)
            {
                // start hash is automatically true.
                if (tags[i].hash != m_startHash && !ContainsTag(tags[i], player))
                    return false;
            }
            return true;
        }
    }
}
