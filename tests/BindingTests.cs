/*
 * Checks the tk2d and Unity UI binding components. Each test builds GameObjects in code, adds a
 * target component and its binding, calls Set, and asserts on the target's state or on the
 * binding's Value. The tests cover text, colour, progress bar, box collider, sprite, the click
 * handlers, and a list binding that clones a prefab for each item.
 */
using System;
using Assets.TK2DEasyBinding.Bindings;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BindingTests
{
    public class Item
    {
        public string caption;
        public string icon;
    }

    [Fact]
    public void BindingsSetTextColourProgressAndCollider()
    {
        var go = new GameObject("Label");
        var text = go.AddComponent<Text>();
        var textBinding = go.AddComponent<UnityUITextBinding>();
        textBinding.Set("Level 3");
        Assert.Equal("Level 3", text.text);
        // Setting null is expected to read back as an empty string, not as null.
        textBinding.Set((object)null);
        Assert.Equal("", textBinding.Value());

        var mesh = go.AddComponent<tk2dTextMesh>();
        var sprite = go.AddComponent<tk2dSprite>();
        // One colour binding is expected to reach both the text mesh and the sprite on the same
        // object; red (1, 0, 0) leaves green and blue at 0.
        go.AddComponent<tk2dColorBinding>().Set((object)new Color(1, 0, 0));
        Assert.Equal(0, mesh.color.g);
        Assert.Equal(0, sprite.color.b);

        var bar = go.AddComponent<tk2dUIProgressBar>();
        go.AddComponent<tk2dProgressBarBinding>().Set((object)0.25f);
        Assert.Equal(0.25f, bar.Value);

        var collider = go.AddComponent<BoxCollider>();
        var colliderBinding = go.AddComponent<tk2dEnableBoxColliderBinding>();
        // With Inverted set, true must disable the collider, and Value is then expected to report
        // false.
        colliderBinding.Inverted = true;
        colliderBinding.Set((object)true);
        Assert.False(collider.enabled);
        Assert.Equal(false, colliderBinding.Value());
    }

    [Fact]
    public void ASpriteBindingSetsKnownSpritesAndFitsForcedSizes()
    {
        var go = new GameObject("Icon");
        var sprite = go.AddComponent<tk2dSprite>();
        var binding = go.AddComponent<tk2dSpriteBinding>();
        binding.Set("Star");
        Assert.Equal("Star", sprite.CurrentSprite.name);
        // An empty name is expected to leave the current sprite in place.
        binding.Set("");
        Assert.Equal("Star", sprite.CurrentSprite.name);

        // GetCollectionDataFunc is static, so it is set back to null before the next step and
        // before other tests run; while it returns null, "Moon,Other" must not change the sprite.
        tk2dSpriteBinding.GetCollectionDataFunc = name => null;
        binding.Set("Moon,Other");
        Assert.Equal("Star", sprite.CurrentSprite.name);
        tk2dSpriteBinding.GetCollectionDataFunc = null;

        // Only with IsForcedSize does "Moon,Other" switch the sprite, and the sprite must then be
        // scaled to 70/256 ≈ 0.2734 on x, compared to four decimal places.
        binding.IsForcedSize = true;
        binding.Set("Moon,Other");
        Assert.Equal("Moon", sprite.CurrentSprite.name);
        Assert.Equal(70 / 256f, sprite.scale.x, 4);
    }

    [Fact]
    public void HandlerBindingsKeepOnlyTheLastAction()
    {
        var go = new GameObject("Item");
        var item = go.AddComponent<tk2dUIItem>();
        var calls = "";
        var click = go.AddComponent<tk2dOnClickBinding>();
        var down = go.AddComponent<tk2dOnDownBinding>();
        var release = go.AddComponent<tk2dOnReleaseBinding>();
        // Each Set is expected to replace the previous action, so neither "old " lambda runs, and
        // one Click must fire down, release and click in that order.
        click.Set((Action)(() => calls += "old "));
        click.Set((Action)(() => calls += "click "));
        // Passing the action as object checks that the untyped Set accepts it too.
        down.Set((object)(Action)(() => calls += "down "));
        release.Set((Action)(() => calls += "old "));
        release.Set((Action)(() => calls += "release "));

        item.Click();

        Assert.Equal("down release click ", calls);
        Assert.NotNull(click.Value());
    }

    [Fact]
    public void AnItemsBindingMakesOneBoundChildPerItemInARow()
    {
        var prefab = new GameObject("Prefab");
        var layout = prefab.AddComponent<tk2dUILayout>();
        layout.bMax = new Vector3(100, 40);
        var caption = new GameObject("caption");
        caption.transform.parent = prefab.transform;
        caption.AddComponent<Text>();
        caption.AddComponent<UnityUITextBinding>();

        var list = new GameObject("List");
        var items = list.AddComponent<tk2dItemsBinding>();
        items.PrefabItem = layout;
        items.IsHorizontal = true;
        items.Interval = 10;
        items.ScrollableArea = list.AddComponent<tk2dUIScrollableArea>();
        // The second Set replaces the first list, so only two children remain.
        items.Set(new[] { new Item { caption = "old" } });
        items.Set(new[] { new Item { caption = "one" }, new Item { caption = "two" } });

        // Two items 100 wide, each followed by the 10 interval, give 2 × (100 + 10) = 220;
        // children are named by index, so "1" is the second item, at x 100 + 10 = 110.
        Assert.Equal(220, items.ScrollableArea.ContentLength);
        Assert.Equal(2, list.transform.childCount);
        var second = list.transform.Find("1");
        Assert.Equal("two", second.Find("caption").GetComponent<Text>().text);
        Assert.Equal(110, second.localPosition.x);
        Assert.Same(second.gameObject, items.GetItemObject(items.FindItem(i => ((Item)i).caption == "two")));

        // Capping MaxTotalWidth at 150 and realigning must tighten the row: after the insert, the
        // child at index 1 is expected at x 50.
        items.MaxTotalWidth = 150;
        items.UpdateAlignment();
        // The insert goes to index 0 and the older children move to names 1 and 2; the caption
        // must read "zero", the item's own value, not the "first" the callback sets.
        items.InsertItem(0, new Item { caption = "zero" }, bindings => bindings.SetAll("caption", "first"));
        Assert.Equal("zero", list.transform.Find("0/caption").GetComponent<Text>().text);
        Assert.Equal(50, list.transform.Find("1").localPosition.x);
        Assert.Equal("two", list.transform.Find("2/caption").GetComponent<Text>().text);
    }
}
