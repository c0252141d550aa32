/*
 * Shows each error raised by the NetworkAction on the same GameObject in the shared popup, after
 * passing its text through HardCodedMessages.GetMessage.
 */
using Helper.UI;
using Helper.Utilities;
using UnityEngine;

namespace NorviVo.Network
{
    [RequireComponent(typeof(NetworkAction))]
    public class DisplayError : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<NetworkAction>().onError.AddListener(Show);
        }

        public void Show(string error)
        {
            Popup.instance.Activate(HardCodedMessages.GetMessage(error));
        }
    }
}
