/*
 * Holds a warning tip's header, message and icon name. They are set by the constructor or the
 * Inspector and can be changed through the properties.
 */
using UnityEngine;

namespace CyreLor.UI
{
    [System.Serializable]
    public class WarningMsg
    {
        [SerializeField] private string header = "";
        [SerializeField] private string message = "";
        [SerializeField] private string icon;

        public WarningMsg(string header, string message, string icon)
        {
            this.header = header;
            this.message = message;
            this.icon = icon;
        }

        public string Header {get{ return header;} set{header = value;}}
        public string Message {get {return message;} set{message = value;}}
        public string Icon{get{return icon;} set{ icon = value;}}
    }
}
