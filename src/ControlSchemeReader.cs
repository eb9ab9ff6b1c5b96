/*
 * Watches every Input System event to track whether the player last used a gamepad or the
 * keyboard. It raises ControlChange only when that flag flips. It shows the cursor for mouse or
 * keyboard input and hides it for gamepad input.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

public class ControlSchemeReader : SingletonBehaviour<ControlSchemeReader>
{
    public static event System.Action ControlChange;
    public static bool isController { get; private set; }

    void OnEnable()
    {
        InputSystem.onEvent += ReadDevice;
    }

    void OnDisable()
    {
        InputSystem.onEvent -= ReadDevice;
    }

    void ReadDevice(InputEventPtr eventPtr, InputDevice device)
    {
        // Only state and delta-state events carry control input, and all other event types are
        // ignored.
        if (
            !eventPtr.IsA<StateEvent>()
            && !eventPtr.IsA<DeltaStateEvent>()
            )
            return;

        //Control Scheme events      
        if (device is Gamepad && !isController)
        {
            // Mouse input takes neither branch, so only gamepad or keyboard input switches the
            // scheme.
            isController = true;
            ControlChange?.Invoke();
        }
        else if (device is Keyboard && isController)
        {
            isController = false;
            ControlChange?.Invoke();
        }

        //Cursor
        MouseDisplay(device);
    }

    private void MouseDisplay(InputDevice device)
    {
        if(device is Mouse || device is Keyboard)
            Cursor.visible = true;
        else if(device is Gamepad)
            Cursor.visible = false;
    }
}
