using System;
using System.Collections.Generic;
using System.Reflection;
using Helper.UI;
using UnityEngine;

namespace NorviVo.Network
{
    /// <summary>
    /// Shows the entries of a reply's array (invitations, rooms, friends) in a list: each item gets
    /// the entry's label and value fields (a string entry stands for both), and its network actions
    /// get the entry's fields, such as an invitation's id.
    /// </summary>
    public class FillList : MonoBehaviour
    {
        #region Fields

        public List   list  = null;
        public string label = "username";
        public string value = "id";

        #endregion

        public void Fill(object reply)
        {
            list.Clear();

            foreach (FieldInfo array in reply.GetType().GetFields())
            {
                if (!array.FieldType.IsArray)
                {
                    continue;
                }

                foreach (object entry in (Array)array.GetValue(reply))
                {
                    Dictionary<string, string> fields = new Dictionary<string, string>();

                    if (entry is string)
                    {
                        fields[label] = fields[value] = (string)entry;
                    }

                    foreach (FieldInfo field in entry.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        fields.Add(field.Name, Convert.ToString(field.GetValue(entry)));
                    }

                    Item item = list.Add(fields[label], fields[value]);

                    foreach (NetworkAction action in item.GetComponentsInChildren<NetworkAction>(true))
                    {
                        action.SetFromJson(fields);
                    }
                }
            }
        }
    }
}
