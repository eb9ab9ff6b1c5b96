/*
 * Serializable scene reference for the inspector that stores a scene asset and a scene name,
 * exposes the name, and converts implicitly to that name as a string.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class SceneField
{
    [SerializeField]
    private UnityEngine.Object m_SceneAsset;
    [SerializeField]
    private string m_SceneName = "";
    public string SceneName
    {
        get { return m_SceneName; }
    }

    // makes it work with the existing Unity methods (LoadLevel/LoadScene)
    public static implicit operator string(SceneField sceneField)
    {
        return sceneField.SceneName;
    }
}
