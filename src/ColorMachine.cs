/*
 * Drives a renderer's material from a ColorState of three ColorReferences, plus an _Alpha
 * transparency, through Extensible.SetColorState. In edit mode it works on a fresh copy of
 * baseMaterial after each enable, so inspector changes show without editing the asset. In play
 * mode, each LateUpdate picks the last listed ActionableColorState whose behaviour is active, or
 * defaultState if none is active. It pushes that state to the renderer's instance material only
 * when the chosen state object differs from the last one pushed.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteAlways]
public class ColorMachine : MonoBehaviour
{
    private Renderer _renderer;
    public Material baseMaterial;
    Material editorMaterial;
    public ColorState defaultState = new ColorState();
    public ColorState currentState { get; private set; }

    private ColorState bufferState;

    [SerializeField]
    List<ActionableColorState> setColorStates = new List<ActionableColorState>();

    [Range(0, 1)]
    public float transparency = 1;

    public virtual List<ActionableColorState> colorStates
    {
        get
        {
            return setColorStates;
        }
    }

    void Start()
    {
        if (!_renderer)
            _renderer = GetComponent<Renderer>();

        // Without an assigned base material, a copy of the renderer's shared material is used, so
        // the shared asset is not written to.
        if (!baseMaterial)
            baseMaterial = new Material(_renderer.sharedMaterial);

        if (Application.isPlaying)
            _renderer.sharedMaterial = baseMaterial;

        currentState = defaultState;

    }

    protected void OnEnable()
    {
        // Clearing the editor material makes LateUpdate rebuild it from baseMaterial after each
        // enable.
        editorMaterial = null;
    }

    private void LateUpdate()
    {
        if (!Application.isPlaying)
        {
            if (editorMaterial == null)
                editorMaterial = new Material(baseMaterial);

            Extensible.SetColorState(editorMaterial, currentState);
            editorMaterial.SetFloat("_Alpha", transparency);
                
            if (editorMaterial)
                _renderer.sharedMaterial = editorMaterial;
            else
                _renderer.sharedMaterial = baseMaterial;
            
            return;
        }

        // With no actionable states, currentState keeps whatever it was set to, such as
        // defaultState from Start.
        if (colorStates.Count > 0)
        {
            bool setDefault = false;

            foreach (ActionableColorState j in colorStates)
            {
                if (j.actionableBehaviour && j.actionableBehaviour.isActive)
                {
                    setDefault = true;
                    currentState = j;
                }
            }

            if (!setDefault)
            {
                currentState = defaultState;
            }
        }

        // The comparison is by reference, so edits inside an already applied ColorState are not
        // re-sent until a different state is chosen.
        if (currentState != bufferState)
        {
            Extensible.SetColorState(_renderer.material, currentState);
            _renderer.material.SetFloat("_Alpha", transparency);

            bufferState = currentState;
        }
    }

    public void SetTransparency(float value)
    {
        transparency = Mathf.Clamp01(value);
        // Applied at once, because LateUpdate only re-sends alpha when the state changes.
        _renderer.material.SetFloat("_Alpha", transparency);
    }
}
