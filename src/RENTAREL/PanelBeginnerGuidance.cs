/*
 * Guidance overlay that hides itself on the first left mouse press, polled each frame through a
 * callback registered with MainManager.
 */
using UnityEngine;
using UnityEngine.UI;
using AndroidInvoke;

namespace RENTAREL
{
    public class PanelBeginnerGuidance : BasePanel
    {
        public PanelBeginnerGuidance()
        {
            ABpath("Panel/PanelBeginnerGuidance");
        }

        protected override void _OnInit()
        {
          
        }

        protected override void _AddEvent()
        {
            MainManager.Instance.RegisterUpdate(__Update);
        }

        private void __Update() {
            if (Input.GetMouseButtonDown(0)) {
                UIManager.Instance.HidePanel<PanelBeginnerGuidance>();
            }
        }
        protected override void _RemoveAtAll()
        {
            // Delegates made from the same instance method compare equal, so this removes the one
            // registered in _AddEvent.
            MainManager.Instance.UnregisterUpdate(__Update);
        }
    }
}
