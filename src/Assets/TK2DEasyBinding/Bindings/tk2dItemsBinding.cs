/*
 * Binds a collection to a row, column or grid of item layouts, giving each item a spawned or
 * cloned layout whose bindings are filled from its public fields by name. Children are named by
 * index ("0", "1", ...) and FindChild depends on those names, so every insert and removal renames
 * later children to match the ItemBindings order. Positions step by Side, which shrinks to fit
 * MaxTotalWidth in horizontal mode. Centring shifts the whole container from the position captured
 * in Init, and a ScrollableArea, when set, grows and shrinks by one step per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reflection;
using Assets.TK2DEasyBinding.Core;

namespace Assets.TK2DEasyBinding.Bindings
{
	/// <summary>
	/// Pairs a bound item with the bindings and layout created for it.
	/// </summary>
	public class tk2dItemBinding
	{
	    public object Item { get; set; }

	    public AllBindings Bindings { get; set; }

	    public tk2dUILayout GameObject { get; set; }
	}

	public class tk2dItemsBinding : tk2dBinding
    {
	    public tk2dUILayout PrefabItem;

	    public tk2dUIScrollableArea ScrollableArea;

	    /// <summary>
	    /// Gap added to the prefab's size to give the step between items.
	    /// </summary>
	    public float Interval;

	    public bool IsHorizontal;

        public bool IsCentered;

        /// <summary>
        /// Zero keeps all items in one line; a positive value wraps them into lines of that many.
        /// </summary>
        public int MaxColumns;

        /// <summary>
        /// Nonzero together with IsHorizontal lets the step shrink so that all items fit within
        /// this width.
        /// </summary>
        public int MaxTotalWidth;

	    /// <summary>
	    /// Optional pooling hooks; when null, InsertItem clones PrefabItem and removal detaches and
	    /// destroys the object.
	    /// </summary>
	    public Func<tk2dUILayout> Spawner { get; set; }

	    public Action<Transform> Despawner { get; set; }

	    private readonly List<tk2dItemBinding> itemBindings = new List<tk2dItemBinding>();

	    public List<tk2dItemBinding> ItemBindings
	    {
	        get { return itemBindings; }
	    }

	    /// <summary>
	    /// World position at Init, used as the anchor for centring.
	    /// </summary>
	    private Vector3 initialPosition;

	    public Vector3 InitialPosition
	    {
	        get { return initialPosition; }
	    }

        public float Side
	    {
            get { return CalcSide(this.ItemBindings.Count); }
	    }

        /// <summary>
        /// Example: a prefab 100 wide with Interval 10 gives 110; with MaxTotalWidth 400 and 5
        /// items the total of 550 is too wide, so each step becomes 400 / 5 = 80. The cast keeps
        /// that division in floating point.
        /// </summary>
        private float CalcSide(int itemsCount)
	    {
            Vector3 dimentions = this.PrefabItem.GetMaxBounds() - this.PrefabItem.GetMinBounds();
	        var side = (this.IsHorizontal ? dimentions.x : dimentions.y) + this.Interval;
            
            if (this.IsSideCanChange)
            {
                var total =  itemsCount * side;
                
                if (total > this.MaxTotalWidth) {
                    return (float)this.MaxTotalWidth / itemsCount;
                } else {
                    return side;
                }
            }
	        else
	        {
                return side;
            }
        }

        private bool IsSideCanChange
	    {
	        get { return this.MaxTotalWidth != 0 && this.IsHorizontal; }
	    }

        /// <summary>
        /// Step between lines on the other axis, never shrunk.
        /// </summary>
        public float RowSide
        {
            get
            {
                Vector3 dimentions = this.PrefabItem.GetMaxBounds() - this.PrefabItem.GetMinBounds();
                return (this.IsHorizontal ? dimentions.y : dimentions.x) + this.Interval;
            }
        }

        public override void Init()
        {
            initialPosition = transform.position;
	    }

        [ContextMenu("Execute")]
        public void Reposition()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var item = child.GetComponent<tk2dUILayout>();
                if (item == null)
                {
                    Debug.LogError(child.name + " doesn't have tk2dUILayout component!");
                    return;
                }
				this.SetItemPosition(item, i);
            }
        }
        
        [ContextMenu("Add 1")]
        public void AddOne()
        {
            // A plain object has no public fields, so the new layout keeps its prefab values.
            this.InsertItem (this.ItemBindings.Count, new object(), null);
        }

	    private void SetItemPosition(tk2dUILayout layout, int i, Action<tk2dUILayout, Vector3> setPositionAction)
	    {
	        setPositionAction(layout, this.GetItemPosition(i));
	    }

        private void SetItemPosition(tk2dUILayout layout, int i)
        {
            this.SetItemPosition(layout, i, this.SetStaticItemPosition);
        }

	    private void SetStaticItemPosition(tk2dUILayout layout, Vector3 position)
        {
            layout.transform.localPosition = position;
        }

	    private Vector3 GetItemPosition(int i)
	    {
            return this.GetItemPosition(i, this.Side);
	    }

        private Vector3 GetItemPosition(int i, float side)
	    {
            // When steps shrink, items overlap, so each later item gets a z two units lower to
            // keep a fixed stacking order.
            float zShift = -1;
            if (this.IsSideCanChange)
            {
                zShift = -2 * i;
            }


            if (this.MaxColumns == 0)
            {
                var part = side * i;
                return this.IsHorizontal
                    ? new Vector3(part, 0, zShift)
                    : new Vector3(0, -part, zShift);
	        } else
	        {
                // Example: MaxColumns 3 and i 5 give column 2, row 1; horizontal puts it at (2 ×
                // side, −RowSide), vertical at (RowSide, −2 × side).
                var column = i % this.MaxColumns;
                var row = i / this.MaxColumns;
                var columnPart = side * column;
                var rowPart = this.RowSide * row;
                return this.IsHorizontal
                        ? new Vector3(columnPart, -rowPart, zShift)
                        : new Vector3(rowPart, -columnPart, zShift);
	        }
	    }

        public override void Set(object value)
        {
            // Rebuilds from empty, so children and scroll length start fresh; value must be an
            // IEnumerable or the cast throws.
            this.RemoveAll();
            var itemsList = (System.Collections.IEnumerable) value;
            foreach (var item in itemsList)
            {
				this.InsertItem(this.ItemBindings.Count, item, null);
            }
        }

        public void IncScrollableAreaLength()
        {
            if (this.ScrollableArea != null)
            {
                this.ScrollableArea.ContentLength += this.Side;
            }
        }

        public void UpdateAlignment(Action<Transform, Vector3> setPositionAction, int total)
        {
            // total 0 means the current item count; count is the number of steps between the first
            // and last item.
            var count = (total == 0 ? this.ItemBindings.Count : total) - 1;
            if (NeedsAlignment)
            {
                var initPos = this.InitialPosition;
                var pos = PositionAlignment(initPos, count, this.Side);
                setPositionAction(transform, pos);
            }
        }

        public void UpdateAlignment(int total = 0)
        {
            this.UpdateAlignment(SetStaticTransformPosition, total);
        }

        private void SetStaticTransformPosition(Transform tr, Vector3 position)
        {
            tr.position = position;
        }

	    private bool NeedsAlignment
	    {
			get { return IsCentered && IsHorizontal; }
	    }

		public void RemoveItemBindingByItem(object item)
		{
	        var number = this.IndexOfItem(item);
	        // The scroll length is reduced before the binding is removed, so Side is computed with
	        // the removed item still counted.
	        if (this.ScrollableArea != null)
	        {
	            this.ScrollableArea.ContentLength -= this.Side;
	        }
	        this.itemBindings.RemoveAt(number);
	        this.RemoveAt(number);
            this.UpdateItemsPositions();
		}

	    public void RestoreItemPosition(object item)
	    {
            var number = this.IndexOfItem(item);
            this.SetItemPosition(this.transform.FindChild(number.ToString()).GetComponent<tk2dUILayout>(),
                number);
	    }

	    public Vector3 GetItemLocalPosition(object item)
	    {
	        var number = this.IndexOfItem(item);
            return this.GetItemPosition(number);
	    }

	    /// <summary>
	    /// Position an item would have among numberOfItems items, without creating anything; the
	    /// step for that count feeds both the centring offset and the item offset.
	    /// </summary>
	    public Vector3 GetVirtualItemGlobalPosition(int index, int numberOfItems)
	    {
            var count = numberOfItems - 1;
            return PositionAlignment(this.InitialPosition, count, this.CalcSide(numberOfItems)) +
                this.GetItemPosition(index, this.CalcSide(numberOfItems));
	    }

	    public Vector3 GetItemGlobalPosition(object item)
	    {
            return this.transform.localPosition + this.GetItemLocalPosition(item);
	    }

	    public GameObject GetItemObject(object item)
	    {
            var number = this.IndexOfItem(item);
            if (number < 0)
            {
                return null;
            }
            return this.itemBindings[number].GameObject.gameObject;
	    }

	    /// <summary>
	    /// Matches with Equals on the stored item; returns -1 when none matches.
	    /// </summary>
	    public int IndexOfItem(object item)
	    {
	        return this.itemBindings.IndexOf(this.itemBindings.Find(binding => binding.Item.Equals(item)));
	    }

        public object FindItem(Func<object, bool> func)
        {
            var itemBinding = this.itemBindings.Find(binding => func.Invoke(binding.Item));
            return itemBinding.Item;
        }

		public void InsertItem(int index, object item, Action<AllBindings> handler, int total = 0)
		{
            var tr = this.transform;
            // Type.GetFields returns public fields; their values are pushed by field name into the
            // bindings after handler has run.
            var fields = item.GetType().GetFields();

            tk2dUILayout itemGo = this.Spawner != null ? Spawner() : Instantiate(PrefabItem);
	        var bindings = new AllBindings();
            bindings.SetUp(itemGo.gameObject);
            
            if (handler != null)
            {
                handler(bindings);
            }

            fields.ToList().ForEach(info => bindings.SetAll(info.Name, info.GetValue(item)));
            itemGo.transform.parent = tr;
            var itemBinding = new tk2dItemBinding
            {
                Bindings = bindings,
                Item = item,
                GameObject = itemGo,
            };
            this.ItemBindings.Insert(index, itemBinding);

            this.SetItemPosition(itemGo, index);

            this.IncScrollableAreaLength();

            var count = this.ItemBindings.Count;
            // Later children are renamed from the end downward, so FindChild(i) never hits a child
            // already renamed to i; the new object is named last so this loop cannot find it.
            // Example: 3 items, insert at 1: "2" becomes "3", "1" becomes "2", then the new one is
            // "1".
            for (int i = count - 2; i >= index; i--)
            {
                var child = this.transform.FindChild(i.ToString());
                var val = i + 1;
                this.SetItemPosition(child.GetComponent<tk2dUILayout>(), val);
                child.name = val.ToString();
            }

            itemGo.name = index.ToString();
            this.UpdateItemsPositions ();
			this.UpdateAlignment(total);
        }

        public void Clear()
        {
            if (this.ScrollableArea != null)
            {
                this.ScrollableArea.ContentLength = 0;
            }
            // Children are destroyed by name before the list is cleared, because the loop bound is
            // the list count.
            for (var i = 0; i < this.ItemBindings.Count; i++)
            {
                this.DestroyTransform(this.transform.FindChild(i.ToString()));
            }

            this.ItemBindings.Clear();
        }

	    public void UpdateItemsPositions(Action<tk2dUILayout, Vector3> setPositionAction, int endIndex)
	    {
	        // Without shrinking, the step does not depend on the count, so positions set at insert
	        // stay valid.
	        if (!this.IsSideCanChange)
	        {
	            return;
	        }
	        var count = endIndex == -1 ? this.itemBindings.Count : endIndex;
	        this.SetItemsPositions(0, count, setPositionAction);
	    }

		private void RemoveAll()
		{
            // The items are copied first because each removal changes itemBindings.
            var items = this.ItemBindings.Select(binding => binding.Item).ToList();
			items.ForEach(RemoveItemBindingByItem);
		}

		private Vector3 PositionAlignment(Vector3 initPos, int count, float side)
		{
			if (!NeedsAlignment)
			{
				return initPos;
			}
			// Example: 5 items with step 110 give count 4, so x moves left by 220 and the middle
			// item lands on the initial x.
			return new Vector3(initPos.x - side * count / 2f, initPos.y, initPos.z);
		}

        private void UpdateItemsPositions()
        {
            this.UpdateItemsPositions(this.SetStaticItemPosition, -1);
        }

	    private void SetItemsPositions(int startIndex, int endIndex, Action<tk2dUILayout, Vector3> setPositionAction)
	    {
	        for (var i = startIndex; i < endIndex; i++)
	        {
	            var child = this.transform.FindChild(i.ToString());
	            child.name = i.ToString();
                this.SetItemPosition(child.GetComponent<tk2dUILayout>(), i, setPositionAction);
	        }
	    }

	    private void RemoveAt(int number)
	    {
            var oldCount = this.transform.childCount;
            this.DestroyTransform(this.transform.FindChild(number.ToString()));

            // Example: with children "0" to "3", RemoveAt(1) destroys "1", then "2" and "3" move
            // to slots 1 and 2 and take those names.
            for (var i = number; i < oldCount - 1; i++)
            {
                var child = this.transform.FindChild((i + 1).ToString());
                this.SetItemPosition(child.GetComponent<tk2dUILayout>(), i);
                child.name = i.ToString();
            }
	    }

        private void DestroyTransform(Transform t)
        {
            if (this.Despawner != null)
            {
                this.Despawner (t);
            } else {
                // Destroy takes effect at the end of the frame, so detaching first drops the child
                // from FindChild and childCount at once.
                t.parent = null;
                Destroy(t.gameObject);
            }
        }
	}
}
