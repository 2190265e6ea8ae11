/*
 * Keeps a static map from each group tag object to the controllers registered with it. The map
 * persists across scene loads. Entries for destroyed controllers remain, and compare equal to
 * null, until SetOtherDisable prunes that group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Memo
{
    public class ActiveControllerGroup : MonoBehaviour
    {
        private static Dictionary<GameObject, List<ActiveController>> groupDic =
            new Dictionary<GameObject, List<ActiveController>>();

        public static void AddController(ActiveController newCtrl)
        {
            // groupTag must be assigned, because Dictionary rejects a null key.
            GameObject newTag = newCtrl.GroupTag;

            if (groupDic.ContainsKey(newTag))
            {
                var list = groupDic[newTag];
                if (list == null)
                {
                    list = new List<ActiveController>();
                    groupDic[newTag] = list;
                }
                list.Add(newCtrl);
            }
            else
            {
                groupDic.Add(newCtrl.GroupTag, new List<ActiveController>{ newCtrl});
            }
        }

        public static void SetOtherDisable(ActiveController theEnable)
        {
            GameObject tag = theEnable.GroupTag;

            if (groupDic.ContainsKey(tag))
            {
                var list = groupDic[tag];
                RemoveNull(list);

                // OnOtherEnable only deactivates objects and never edits this list, so the loop
                // can run over it directly. Members that are already inactive are deactivated
                // again with no effect.
                foreach (var item in list)
                {
                    if (item != theEnable)
                    {
                        item.OnOtherEnable();
                    }
                }
            }
            else
            {
                Debug.LogErrorFormat("The ActiveController named {0} is not existed in groupDic!", 
                    tag == null ? "NULL" : tag.name);
            }
        }

        static private void RemoveNull(List<ActiveController> oneGroup)
        {
            for (int i = 0; i < oneGroup.Count; i++)
            {
                // The index is decremented after removal so the element that shifts into the slot
                // is checked next.
                if (oneGroup[i] == null)
                {
                    oneGroup.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
