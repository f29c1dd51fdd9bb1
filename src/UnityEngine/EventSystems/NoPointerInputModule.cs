/*
 * An EventSystem input module for keyboard or gamepad navigation without pointer handling. It
 * reads axes and buttons either from Unity's Input or from the game's InputManager, depending on
 * driver. It activates when submit, cancel or a nonzero axis is seen, restores a selection when it
 * becomes active, and clears the selection when it is deactivated. Each Process sends an update
 * event to the selected object; if navigation events are enabled and that event went unused, it
 * sends a rate-limited move event, and then submit or cancel if nothing used the move either.
 */
using UnityEngine;

namespace UnityEngine.EventSystems
{
    [AddComponentMenu("Event/No Pointer Input Module")]
    public class NoPointerInputModule : PointerInputModule
    {
        public enum Driver
        {
            Input = 0,
            InputManager = 1
        }
        /// <summary>
        /// Earliest unscaled time at which a held direction may move again; a fresh press of an
        /// axis ignores it.
        /// </summary>
        private float m_NextAction;
        public Driver driver;
        [SerializeField]
        private bool m_AllowActivationOnMobileDevice;
        /// <summary>
        /// Lets the module run with no mouse present, which IsModuleSupported otherwise requires.
        /// </summary>
        public bool allowActivationOnMobileDevice { get { return m_AllowActivationOnMobileDevice; } set { m_AllowActivationOnMobileDevice = value; } }

        [SerializeField]
        private string m_HorizontalAxis = "Horizontal";
        [SerializeField]
        private string m_VerticalAxis = "Vertical";
        [SerializeField]
        private string m_SubmitButton = "Submit";
        [SerializeField]
        private string m_CancelButton = "Cancel";
        [SerializeField]
        private float m_InputActionsPerSecond = 10f;

        protected NoPointerInputModule()
        {
        }

        public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }
        public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
        public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
        public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
        public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }

        public override bool IsModuleSupported()
        {
            // Check for mouse presence instead of whether touch is supported,
            // as you can connect mouse to a tablet and in that case we'd want
            // to use StandaloneInputModule for non-touch input events.
            return m_AllowActivationOnMobileDevice || Input.mousePresent;
        }

        public override bool ShouldActivateModule()
        {
            // The base check requires the module to be enabled and its object active.
            if (!base.ShouldActivateModule())
                return false;

            if(driver == Driver.Input)
            {
                // Activation needs a submit or cancel press this frame, or any raw axis value that
                // isn't approximately zero, including a stick that is being held.
                var shouldActivate = Input.GetButtonDown(m_SubmitButton);
                shouldActivate |= Input.GetButtonDown(m_CancelButton);
                shouldActivate |= !Mathf.Approximately(Input.GetAxisRaw(m_HorizontalAxis), 0.0f);
                shouldActivate |= !Mathf.Approximately(Input.GetAxisRaw(m_VerticalAxis), 0.0f);
                return shouldActivate;
            }
            else
            {
                var shouldActivate = global::InputManager.GetButtonDown(m_SubmitButton);
                shouldActivate |= global::InputManager.GetButtonDown(m_CancelButton);
                shouldActivate |= !Mathf.Approximately(global::InputManager.GetAxisRaw(m_HorizontalAxis), 0.0f);
                shouldActivate |= !Mathf.Approximately(global::InputManager.GetAxisRaw(m_VerticalAxis), 0.0f);
                return shouldActivate;
            }
        }

        public override void ActivateModule()
        {
            base.ActivateModule();

            // Keeps the current selection if there is one, otherwise falls back to the
            // EventSystem's first selected object.
            var toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null)
                toSelect = eventSystem.firstSelectedGameObject;
            // Clearing first and then setting the same object forces fresh deselect and select
            // events, so the object is highlighted again even if it was already selected.
            eventSystem.SetSelectedGameObject(null, GetBaseEventData());
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            // Deselects the current object when another module takes over.
            ClearSelection();
        }

        public override void Process()
        {
            // The update event goes first; if the selected object uses it, move, submit and cancel
            // are skipped this frame.
            bool usedEvent = SendUpdateEventToSelectedObject();

            if (eventSystem.sendNavigationEvents)
            {
                if (!usedEvent)
                    usedEvent |= SendMoveEventToSelectedObject();

                // Submit and cancel run only when no move event was used this frame.
                if (!usedEvent)
                    SendSubmitEventToSelectedObject();
            }
        }

        private bool SendSubmitEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
                return false;

            var data = GetBaseEventData();
            if(driver == Driver.Input)
            {
                if (Input.GetButtonDown(m_SubmitButton))
                    ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);

                if (Input.GetButtonDown(m_CancelButton))
                    ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            else
            {
                if (global::InputManager.GetButtonDown(m_SubmitButton))
                    ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);

                if (global::InputManager.GetButtonDown(m_CancelButton))
                    ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            // used is set by a handler that consumed the event.
            return data.used;
        }

        private bool AllowMoveEventProcessing(float time)
        {
            if (driver == Driver.Input)
            {
                bool allow = Input.GetButtonDown(m_HorizontalAxis);
                allow |= Input.GetButtonDown(m_VerticalAxis);
                // A fresh press on either axis always passes; a held one passes only after
                // m_NextAction, which the previous move set.
                allow |= (time > m_NextAction);
                return allow;
            }
            else
            {
                bool allow = global::InputManager.GetButtonDown(m_HorizontalAxis);
                allow |= global::InputManager.GetButtonDown(m_VerticalAxis);
                allow |= (time > m_NextAction);
                return allow;
            }
        }

        private Vector2 GetRawMoveVector()
        {
            Vector2 move = Vector2.zero;
            // With InputManager, movement is read only on the frame an axis is pressed, so a held
            // direction gives zero afterwards and never repeats.
            if (driver == Driver.InputManager)
            {
                if (global::InputManager.GetButtonDown(m_HorizontalAxis))
                {
                    move.x = global::InputManager.GetAxisRaw(m_HorizontalAxis);
                    if (move.x < 0)
                        move.x = -1f;
                    if (move.x > 0)
                        move.x = 1f;
                }
                if (global::InputManager.GetButtonDown(m_VerticalAxis))
                {
                    move.y = global::InputManager.GetAxisRaw(m_VerticalAxis);
                    if (move.y < 0)
                        move.y = -1f;
                    if (move.y > 0)
                        move.y = 1f;
                }
            }
            else
            {
                // With Input, raw analog values pass through while held, and only the frame the
                // axis is pressed is snapped to a full -1 or 1.
                move.x = Input.GetAxisRaw(m_HorizontalAxis);
                move.y = Input.GetAxisRaw(m_VerticalAxis);
                if (Input.GetButtonDown(m_HorizontalAxis))
                {
                    if (move.x < 0)
                        move.x = -1f;
                    if (move.x > 0)
                        move.x = 1f;
                }
                if (Input.GetButtonDown(m_VerticalAxis))
                {
                    if (move.y < 0)
                        move.y = -1f;
                    if (move.y > 0)
                        move.y = 1f;
                }
            }

            return move;
        }

        private bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;

            if (!AllowMoveEventProcessing(time))
                return false;

            Vector2 movement = GetRawMoveVector();
            // Unity's dead zone of 0.6 only affects the move direction: a vector like (0.4, 0.3),
            // length 0.5, gives no direction, while moveVector keeps the raw values checked below.
            var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (!Mathf.Approximately(axisEventData.moveVector.x, 0f)
                || !Mathf.Approximately(axisEventData.moveVector.y, 0f))
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            }
            // The timer restarts whenever the gate passes, even if no event was sent. Example: at
            // time 5.0 with rate 10, the next held move is allowed after 5.1.
            m_NextAction = time + 1f / m_InputActionsPerSecond;
            return axisEventData.used;
        }

        private bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
                return false;

            var data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }
    }
}
