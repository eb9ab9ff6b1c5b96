using UnityEngine;
using Yarn.Unity;

public class DialogueController: VariableStorageBehaviour {
    /// <summary>
    /// Stores no variables, so there is nothing to reset.
    /// </summary>
    public override void ResetToDefaults () {
    }

    // Start is called before the first frame update
    void Start () {
    
    }

    // Update is called once per frame
    void Update () {
    
    }
}
