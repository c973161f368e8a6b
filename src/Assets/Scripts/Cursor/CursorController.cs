/*
 * Shows, hides and locks the mouse cursor in response to UI and input messages. It persists across
 * scenes, subscribes to the Input and UI senders in Start and unsubscribes in OnDestroy.
 * LockCursor messages set the state directly. During a battle, the Cursor button shows the cursor
 * while it is held.
 */
using UnityEngine;


using System.Collections.Generic;

namespace CyreLor
{
    public class CursorController : StaticBehaviour, ICursorController
    {
        List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.LockCursor)
            {
                // The flag means lock, so true hides and locks the cursor and false frees it.
                EnableCursor(!parameters.Get<bool>(0));
            }

            // Because of short-circuit evaluation, InBattle is checked only for Button messages;
            // outside battle the Cursor button does nothing.
            if (message == Message.Button &&
                ExtensionsBase.Instance<ISceneManager>(StaticType.SceneManager).InBattle)
            {
                ButtonKey key = parameters.Get<ButtonKey> (0);
                if( key == ButtonKey.Cursor)
                {
                    switch (parameters.Get<ButtonMode>(0))
                    {
                        case ButtonMode.Down:
                            {
                                EnableCursor(true);
                            break;
                            }
                        case ButtonMode.Up:
                        EnableCursor(false);
                            break;
                    }
                  
                }
            }
        }

        public override StaticType StaticType
        {
            get
            {
                return StaticType.CursorController;
            }
        }
        void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }
        void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Input, this) ;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }
        public void EnableCursor(bool enable)
        {
            if (Application.isMobilePlatform)
            {
                return;
            }
            Debug.LogWarningFormat("EnableCursor: {0}", enable);
            // Enabled means unlocked in the editor and confined to the window in a player build;
            // disabled means locked to the centre, and visibility follows the same flag.
            Cursor.lockState =  enable ? Application.isEditor ? CursorLockMode.None : CursorLockMode.Confined : CursorLockMode.Locked;
            Cursor.visible = enable;
        }
    }
}
