/*
 * Shows the controller object while a gamepad is the active scheme and the keyboard object
 * otherwise, setting this at Start and again on any frame where the flag has changed.
 */
using UnityEngine;

public class ControlTypeEnabler : MonoBehaviour
{
    private void Start()
    {
        SetObjects();
    }
    private void Update()
    {
        if (buffer != ControlSchemeReader.isController)
            SetObjects();

        buffer = ControlSchemeReader.isController;
    }


    void SetObjects()
    {
        controller.SetActive(ControlSchemeReader.isController);
        keyboard.SetActive(!ControlSchemeReader.isController);
    }

    public GameObject controller;
    public GameObject keyboard;
    bool buffer = false;
}
