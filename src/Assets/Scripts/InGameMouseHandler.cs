/*
 * Drives drag-and-swap play. Mouse down picks up a cell's tile, moving the mouse highlights the
 * grid cell under the pointer, and mouse up swaps the two cells' contents and asks Main to check
 * connections. The drag is kept in fields between calls, and go stays null when no drag is active,
 * which makes move and up do nothing. The dragged object is always put back at its start, and only
 * the cell values are exchanged.
 */
using Assets.Scripts.Controllers;
using Gamelogic;
using Gamelogic.Grids;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
	public class InGameMouseHandler : AbstractHandler, IMouseHandler
	{
		private Vector3 screenPoint;
		private Vector3 offset;
		private Transform tr;
		private GameObject go;
		private PuzzleCell dragCell;

		private RectPoint onDownPoint;
		private Vector3 onDownPosition;

		private RectPoint onMovePoint;

		public void OnMouseDown(RectPoint point)
		{
			onDownPoint = point;
			dragCell = grid[point];

			if (dragCell.CantDrag)
				return;

			// In hint mode a click selects the cell for the hint instead of starting a drag, so go
			// stays null.
			if (Views.boardViewHandler.IsUsingHint)
			{
				Singleton<Main>.Instance.OnHintSelected(dragCell);
				return;
			}

			go = dragCell.gameObject; 
			tr = go.transform;

			tr.SetLocalZ(-5);

			onDownPosition = tr.position;

			screenPoint = Camera.main.WorldToScreenPoint(onDownPosition);
			// The offset keeps the grab point under the pointer: it is measured at the tile's own
			// screen depth, and OnMouseMove adds it back.
			offset = onDownPosition - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
		}

		public void OnMouseMove()
		{
			if (go == null) return;

			var curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);

			var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
			tr.position = curPosition;

			var newPos = root.ScreenToWorld(Input.mousePosition);
			var oldPoint = onMovePoint;
			onMovePoint = map[newPos];

			// Highlights are redrawn only when the pointer enters a new grid point.
			if (onMovePoint == oldPoint)
				return;

			Highlight(onMovePoint);
		}

		private void Highlight(RectPoint point)
		{
			HiglightOff();
			
			// The start cell and points outside the grid are not highlighted.
			if (grid.Contains(point) && point != onDownPoint)
				grid[point].HighlightOn = true;
		}

		private void HiglightOff()
		{
			grid.Where(rectPoint => grid[rectPoint].HighlightOn).ToList().ForEach(rectPoint => grid[rectPoint].HighlightOn = false);
		}

		public void OnMouseUp()
		{
			if (go == null)
				return;

			var cells = grid.WhereCell(puzzleCell => puzzleCell.HighlightOn);

			if (cells.Any())
			{
				RectPoint point = cells.First();
				PuzzleCell cell = grid[point];

				if (!cell.CantDrag)
				{
					Exchange(cell, dragCell);
					tr.position = onDownPosition;

					Singleton<Main>.Instance.CheckConnections(cell, dragCell);
				}
			}

			tr.position = onDownPosition;
			tr.SetLocalZ(0);

			HiglightOff();
			go = null;

			SoundController.Instance.Play("wood_click");
		}

		public static void Exchange(PuzzleCell selected, PuzzleCell cell)
		{
			// Selected's values are saved first because SetValues(cell) overwrites them.
			var tmpSide = selected.Side;
			var tmpShape = selected.Shape;
			var tmpIsMirrored = selected.IsMirrored;
			var tmpJsonCell = selected.jsonCell;
			var tmpBg = selected.Bg;

			selected.SetValues(cell);
			cell.SetValues(tmpSide, tmpShape, tmpIsMirrored, tmpJsonCell, tmpBg);
		}

		public void OnRightMouseDown()
		{
		}
	}
}
