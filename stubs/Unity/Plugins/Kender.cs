// Stand-in for the Kender uGUI ComboBox: only the members the game calls. SelectItem raises
// OnSelectionChanged only when the selected index changes.
using System;
using System.Linq;
using UnityEngine;

namespace Kender.uGUI
{
    public class ComboBoxItem
    {
        public string Caption;
    }

    public class ComboBox : MonoBehaviour
    {
        public ComboBoxItem[] Items = new ComboBoxItem[0];

        public Action<int> OnSelectionChanged;

        public int SelectedIndex { get; private set; }

        public void AddItems(params object[] list)
        {
            Items = Items.Concat(list.Select(item => new ComboBoxItem { Caption = item.ToString() })).ToArray();
        }

        public void SelectItem(int index)
        {
            if (index == SelectedIndex) return;
            SelectedIndex = index;
            if (OnSelectionChanged != null) OnSelectionChanged(index);
        }
    }
}
