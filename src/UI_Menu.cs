/*
 * Menus form a chain through parent links, the root having none. Setting a parent is refused when
 * it would make a cycle, and activating a menu can attach it to a new parent before showing it.
 * ApplySettings runs the Apply callbacks, saves PlayerPrefs and clears the dirty flag.
 */
using System;
using UnityEngine;

public class UI_Menu : MonoBehaviour
{
    public GameObject menuItemsParent;

    [SerializeField] UI_Menu m_parent;
    public UI_Menu parent
    {
        get => m_parent;
        set => SetParent(value);
    }
    [HideInInspector] public bool dirty = false;

    public void SetDirty(bool isDirty = true) => dirty = isDirty;

    public Action Apply;
    public void ApplySettings()
    {
        Apply?.Invoke();
        PlayerPrefs.Save();
        SetDirty(false);
    }

    // root menu has no parent
    public bool isRoot => !parent;

    private void Awake()
    {
        if (!menuItemsParent)
        {
            menuItemsParent = GetMenuItemsParent();
        }
    }

    public void SetParent(UI_Menu menuParent)
    {
        // filters to not set a cyclical parent
        if (this != menuParent && !IsParent(menuParent))
        {
            m_parent = menuParent;
        }
    }

    /// <summary>
    /// True when this menu is an ancestor of menu, found by walking up its parents. With C's parent
    /// B and B's parent A, A.IsParent(C) is true, so A.SetParent(C) is refused.
    /// </summary>
    public bool IsParent(UI_Menu menu)
    {
        if (!menu)
        {
            return false;
        }

        UI_Menu m = menu;
        while (m.parent)
        {
            if (this == m.parent) return true;
            m = m.parent;
        }

        return false;
    }

    public void ActivateMenu(bool active = true)
    {
        gameObject.SetActive(active);
    }

    public void ActivateMenu(UI_Menu menuParent, bool active = true)
    {
        if (menuParent)
        {
            parent = menuParent;
        }

        ActivateMenu(active);
    }

    public void DeactivateMenu()
    {
        ActivateMenu(null, false);
    }

    /// <summary>
    /// Picks the first direct child that has children of its own; null if none do.
    /// </summary>
    private GameObject GetMenuItemsParent()
    {
        foreach (Transform child in Extensible.GetChildren(transform))
        {
            if (child.transform.childCount > 0)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    public GameObject GetMenuItem(int index = 0)
    {
        return menuItemsParent?.transform.GetChild(index)?.gameObject;
    }
}
