/*
 * Level-editor input. A click selects one cell, copies its shape, side, mode and mirroring into
 * the editor controls, rechecks connections and logs the cell's pins. A right click asks Main to
 * rotate.
 */
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts
{
	public class EditorMouseHandler : AbstractHandler, IMouseHandler
	{		
		public void OnMouseDown(RectPoint point)
		{
			grid.Apply(puzzleCell => puzzleCell.HighlightOn = false);

			var cell = grid[point];
			// All highlights were just cleared, so this toggle always turns the clicked cell's
			// highlight on.
			cell.HighlightOn = !cell.HighlightOn;

			Singleton<Main>.Instance.comboBox.SelectItem((int) cell.Shape);
			Singleton<Main>.Instance.sideComboBox.SelectItem((int)cell.Side);
			Singleton<Main>.Instance.modeComboBox.SelectItem((int)cell.Mode);
			Singleton<Main>.Instance.mirroredToggle.isOn = cell.IsMirrored;
			
			Singleton<Main>.Instance.CheckConnections();
			
			cell.PrintPins();
		}

		public void OnMouseMove()
		{

		}

		public void OnMouseUp()
		{
		}

		public void OnRightMouseDown()
		{
			Singleton<Main>.Instance.Rotate();
		}
	}
}
