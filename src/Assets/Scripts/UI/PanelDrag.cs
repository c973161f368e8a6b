/*
 * Draws an icon that follows the pointer while something is being dragged. The panel listens on
 * the UI message channel for DragEvent. A non-null draggable brings the panel to the front, loads
 * that object's icon and turns following on. A null one hides the icon and stops following. While
 * following, Update copies the converted mouse position onto the rect every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель перетаскивания.
    /// </summary>
    public class PanelDrag : UIBase, ISubscriber
    {
        [SerializeField] private RectTransform rect;
        [SerializeField] private Image icon;
        /// <summary>
        /// True while a drag is in progress; each DragEvent sets it.
        /// </summary>
        [SerializeField] private bool drag;

        #region Implementation of ISubscriber
        /// <summary>
        /// описание.
        /// </summary>
        public virtual string Description
        {
            get => $"[PanelDrag] {this.name}";
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// реакция на сообщение.
        /// </summary>
        /// <param name="message">сообщение.</param>
        /// <param name="parameters">параметры сообщения.</param>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.DragEvent)
            {
                // The first parameter carries the dragged object, or null when the drag ends.
                OnDragEvent(parameters.Get<IDraggableObject>(0));
            }
        }
        #endregion

        private void Start()
        {
            // Paired with the removal in OnDestroy, so the channel drops this panel when it is
            // destroyed.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private void OnDragEvent(IDraggableObject draggableObject)
        {
            if (draggableObject != null)
            {
                // Moving to last sibling draws this panel over the other children of its parent.
                rectTransform.SetAsLastSibling();
                // If no sprite loads for the icon key, the previous sprite is kept.
                icon.sprite = this.ResourcesLoader.Load<Sprite>(draggableObject.Icon) ?? icon.sprite;
            }
            drag = draggableObject != null;

            icon.gameObject.SetActive(drag);
        }

        private void Update()
        {
            if (drag)
            {
                rect.anchoredPosition = Input.mousePosition.ToUI();
            }
        }
    }
}
