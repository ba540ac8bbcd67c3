// Stand-in for the tk2d 2D renderer and UI kit: only the members the game calls. Sprites are
// blank placeholders: any sprite name is accepted and remembered (CurrentSprite.name), and each
// placeholder is a square of 256 units. tk2dUIItem raises OnClick, OnDown and OnRelease when the
// player clicks it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
    private readonly List<string> names = new List<string>();

    /// <summary>Every name is accepted: a new one is added to the placeholder collection.</summary>
    public int GetSpriteIdByName(string name)
    {
        if (!names.Contains(name)) names.Add(name);
        return names.IndexOf(name);
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private tk2dSpriteCollectionData collection;
    [SerializeField] private string spriteName = "";

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return new tk2dSpriteDefinition { name = spriteName }; }
    }

    public tk2dSpriteCollectionData Collection
    {
        get { return collection ?? (collection = new tk2dSpriteCollectionData()); }
    }

    public void SetSprite(string name)
    {
        Collection.GetSpriteIdByName(name);
        spriteName = name;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, string name)
    {
        collection = newCollection;
        SetSprite(name);
    }

    public Bounds GetUntrimmedBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(256 * scale.x, 256 * scale.y, 0));
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1080, nativeResolutionHeight = 1920;

    public static tk2dCamera Instance { get { return FindObjectOfType<tk2dCamera>(); } }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick, OnDown, OnRelease;

    /// <summary>A press and release over the item, as the player makes it.</summary>
    public void Click()
    {
        if (OnDown != null) OnDown();
        if (OnRelease != null) OnRelease();
        if (OnClick != null) OnClick();
    }
}

/// <summary>A layout's bounds are set in the inspector, as in tk2d.</summary>
public class tk2dUILayout : MonoBehaviour
{
    public Vector3 bMin, bMax;

    public Vector3 GetMinBounds() { return bMin; }

    public Vector3 GetMaxBounds() { return bMax; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength;
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}
