/*
 * Rewrites each «…» tag of a text. The first call makes one instance of every concrete
 * FictionMatchResolver subclass and keeps them for later calls. Each match is split into parts,
 * its first part is hashed with Animator.StringToHash, and the parts go to the resolver whose type
 * equals that hash.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace NorviVo.Engine
{
    /// <summary>
    /// Replaces the «…» tags of a text through the resolvers found in the loaded assemblies.
    /// </summary>
    public static class FictionRegex
    {
        /// <summary>
        /// Tags do not nest: in «a«b» only «b» matches, since the inner text may hold neither
        /// guillemet.
        /// </summary>
        static readonly Regex s_tag = new Regex("«([^«»]*)»");
        static FictionMatchResolver[] s_resolvers;


        public static string Substitute(string text)
        {
            if (s_resolvers == null)
            {
                s_resolvers = Helper.Utilities.AppUtility.GetAllSubClassOf(typeof(FictionMatchResolver))
                    .Where(t => !t.IsAbstract)
                    .Select(t => (FictionMatchResolver)Activator.CreateInstance(t)).ToArray();
            }

            return s_tag.Replace(text, match =>
            {
                string[] parameters = new[] { match.Value }.Concat(match.Groups[1].Value.Split('|')).ToArray();
                int hash = Animator.StringToHash(parameters[1]);
                for (int i = 0; i < s_resolvers.Length; i++)
                {
                    // Resolvers are tried in full-name order, so of two with the same type the
                    // first by name wins.
                    if (s_resolvers[i].type == hash)
                    {
                        return s_resolvers[i].Resolve(parameters);
                    }
                }

                // An unknown tag stays as written.
                Debug.LogWarning("No resolver for the tag " + match.Value);
                return match.Value;
            });
        }
    }
}
