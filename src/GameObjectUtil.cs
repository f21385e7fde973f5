/*
 * Looks up components on or under a GameObject, given either the object itself or its name. The
 * name overloads resolve the object through CheckAndFind, which throws an ArgumentException
 * instead of returning null, and then call the GameObject overloads. The typed getters return the
 * first matching component, while GetComponent<T> chooses among all components of type T by
 * GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// GameObjectに関するユーティリティ集
/// </summary>
public static class GameObjectUtil
{
    #region GetComponent

    /// <summary>
    /// 親以下の子の中から指定したSpriteRendererを取得する
    /// </summary>
    public static SpriteRenderer GetSpriteRendererComponent(GameObject parent)
    {
        return GetComponentInChildren<SpriteRenderer>(parent);
    }
    public static SpriteRenderer GetSpriteRendererComponent(string parentName)
    {
        return GetSpriteRendererComponent(CheckAndFind(parentName));
    }

    /// <summary>
    /// 親以下の子の中から指定したButtonを取得する
    /// </summary>
    public static Button GetButtonComponent(GameObject parent)
    {
        return GetComponentInChildren<Button>(parent);
    }
    public static Button GetButtonComponent(string parentName)
    {
        return GetButtonComponent(CheckAndFind(parentName));
    }

    /// <summary>
    /// 親以下の子の中から指定したTextを取得する
    /// </summary>
    public static Text GetTextComponent(GameObject parent)
    {
        return GetComponentInChildren<Text>(parent);
    }
    public static Text GetTextComponent(string parentName)
    {
        return GetTextComponent(CheckAndFind(parentName));
    }

    /// <summary>
    /// 親以下の子の中から指定したImageを取得する
    /// </summary>
    public static Image GetImageComponent(GameObject parent)
    {
        return GetComponentInChildren<Image>(parent);
    }
	public static Image GetImageComponent(string parentName)
	{
        return GetImageComponent(CheckAndFind(parentName));
	}

	/// <summary>
    /// 親以下の子の中から指定したコンポーネントを取得する
    /// </summary>
    public static T GetComponent<T>(string parentName, string componentName) where T : Component
	{
        return GetComponent<T>(CheckAndFind(parentName), componentName);
    }
    public static T GetComponent<T>(GameObject parent, string componentName) where T : Component
	{
		Component result = null;

        // 配下のコンポーネントの中から適合する物を探す
        Component[] components = parent.GetComponentsInChildren(typeof(T));
        foreach (Component component in components)
		{
			if (component.name == componentName)
            {
				result = component;
				break;
			}
		}

		return (T)result;
	}

    private static GameObject CheckAndFind(string name)
    {
        // Finds active objects only; a slash-separated path selects a child by its place in the
        // hierarchy.
        var result = GameObject.Find(name);
        if (result == null)
        {
            throw new System.ArgumentException("GameObject [" + name + "] is not found.", "name");
        }
        return result;
    }

    /// <summary>
    /// 親以下の子の中から1つだけ指定したコンポーネントを取得する
    /// </summary>
    private static T GetComponentInChildren<T>(GameObject parent) where T : Component
    {
        // Checks the parent first, then its active children, and returns null when none of them
        // has a T.
        return (T)parent.GetComponentInChildren(typeof(T));
    }

    #endregion
}
