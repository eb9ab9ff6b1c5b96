/*
 * Post-processing renderer for Transition settings. It gets a property sheet for the
 * TransitionShader graph and copies in the texture, color, cutoff, fade and distort flag. It then
 * blits source to destination with a full-screen triangle, pass 0.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public sealed class TransitionRenderer : PostProcessEffectRenderer<Transition>
{
    public override void Render(PostProcessRenderContext context)
    {
        var sheet = context.propertySheets.Get(Shader.Find("Shader Graphs/TransitionShader"));
        Debug.Log(sheet != null);
        sheet.properties.SetTexture("_MainTex", settings.transitionTexture);
        sheet.properties.SetColor("_Color", settings.screenColor);
        sheet.properties.SetFloat("_Cutoff", settings.cutoff);
        sheet.properties.SetFloat("_Fade", settings.fade);
        // The flag is passed as a float, 1 or 0.
        sheet.properties.SetFloat("_Distort", settings.distort ? 1 : 0);
        context.command.BlitFullscreenTriangle(context.source, context.destination, sheet, 0);
    }
}
