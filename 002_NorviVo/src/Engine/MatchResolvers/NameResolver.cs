/*
 * Resolves a name token in fiction text to a player's display name. Resolve parses parameters[2]
 * as the player number and returns the PlayerSettings entry stored under "Name" plus that number,
 * falling back to a built-in default when no entry exists.
 */
using UnityEngine;
using Helper.Utilities;
using NorviVo.Template.Classic;

namespace NorviVo.Engine.MatchResolvers
{
    public class NameResolver : FictionMatchResolver
    {
        public NameResolver()
        {
            this.m_type = Animator.StringToHash("name");
        }

        public override string Resolve(string[] parameters)
        {
            int player = int.Parse(parameters[2]);
            string name = string.Format("Name{0}", player);

            if (PlayerSettings.instance.Contains(name))
            {
                return (string)PlayerSettings.instance.Get(name);
            }
            else
            {
                // Player 1 gets one default, and every other number, including 0 or negatives,
                // gets the second.
                switch (player)
                {
                    case 1:
                        return "Benedict";
                    default:
                        return "Martin";
                }
            }
        }
    }
}
