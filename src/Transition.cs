/*
 * Settings for a post-processing effect drawn by TransitionRenderer after the rest of the stack,
 * listed as TransitionShader and also shown in the scene view.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(TransitionRenderer), PostProcessEvent.AfterStack, "TransitionShader", true)]
public sealed class Transition : PostProcessEffectSettings
{
    [Tooltip("Texture for transition to follow.")] public TextureParameter transitionTexture = new TextureParameter();
    public ColorParameter screenColor = new ColorParameter { value = Color.black };
    [Range(0f, 1f), Tooltip("Time step of texture.")] public FloatParameter cutoff = new FloatParameter { value = 0f };
    [Range(0f, 1f)] public FloatParameter fade = new FloatParameter { value = 1f };
    public BoolParameter distort = new BoolParameter { value = false };

    /// <summary>
    /// A plain field rather than a parameter, so volumes never blend it.
    /// </summary>
    public Material material;
}
