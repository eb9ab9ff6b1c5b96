/*
 * Each LateUpdate polls the listener and fires onStartSignal when the state turns on, duringSignal
 * on every active frame, and onEndSignal when it turns off, then mirrors the state onto an
 * Animator bool.
 */
using UnityEngine;
using UnityEngine.Events;

public class SignalOnAction : ActionableBehaviour
{
    public ActionableListener listener;

    /// <summary>
    /// Last frame's state; it starts false, so a listener already active on the first frame still
    /// fires onStartSignal.
    /// </summary>
    bool buffer=false;
        public UnityEvent onStartSignal;
        public UnityEvent duringSignal;
        public UnityEvent onEndSignal;

    [SerializeField] private bool _isActive;
    public override bool isActive => _isActive;
        //---------------------------------------------------------
        // Settings
        //---------------------------------------------------------
        
        private Animator animator;

        //---------------------------------------------------------
        // Updating
        //---------------------------------------------------------

        private void Awake()
        {
            this.animator = GetComponent<Animator>();
        }

        private void LateUpdate()
        {
        _isActive=listener.ListenUpdate();

        if (_isActive)
        {
            // Differs only on the first active frame after an inactive one.
            if (buffer != (_isActive))
            {
                this.onStartSignal?.Invoke();
            }
            this.duringSignal?.Invoke();
        }
        else
        {
            if (buffer != (_isActive))
            {
                onEndSignal?.Invoke();
            }
        }

        // Stored after the events so the next frame compares against this one.
        buffer = _isActive;

            // Objects without an Animator skip the parameter update.
            if (this.animator)
            {
                this.animator.CheckSetBool("IsSignalOnActionActive", _isActive);
            }
        }
    }
