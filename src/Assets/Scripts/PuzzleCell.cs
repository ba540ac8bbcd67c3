/*
 * A grid tile that turns its shape, facing side, mirroring, mode and background into sprite state,
 * and into pins for connection checks. Property setters refresh only the visuals they affect.
 * SetValues writes the fields directly, then redraws everything once and reparses the pins.
 * Rotated and mirrored pins are compared with neighbours, and matches are recorded in PinStates.
 */
using System;
using Gamelogic.Grids;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Domain;

namespace Assets.Scripts
{
	public class PuzzleCell : TileCell, IGLScriptableObject
	{
		/// <summary>
		/// Multiplies the 256-unit tile size; scale 0.5 gives a 128 by 128 tile.
		/// </summary>
		public float scale = 1;
		#region Inner Fields
		private Shape shape;
		private Side side;
		private Bg bg;
		private Mode mode;
		private bool isMirrored;
		private bool isConnected;
		private string numberText;
		private bool highlightOn;
		private GameObject bounds;

		public JsonCell jsonCell;
		#endregion

		/// <summary>
		/// This is the index order of the four sides in every Pins.sides array here. CheckNeighbour
		/// finds the opposite side at index + 2 mod 4, so R pairs with L and D pairs with U.
		/// </summary>
		public readonly string[] sidesLetters = new string[]{ "R", "D", "L", "U"};
		/// <summary>
		/// Matched pins found by CheckNeighbour; this class only sets entries to true and never
		/// resets them.
		/// </summary>
		public   Pins PinStates = new Pins();
		/// <summary>
		/// Pins of the shape for the Right facing, refilled by UpdatePins.
		/// </summary>
		private Pins pins = new Pins();

		#region Properties
		public override Color Color { get; set; }

		public override Vector2 Dimensions
		{
			get { return  new Vector2(256 * scale, 256 * scale); }
		}


		public GameObject Bounds
		{
			get { return bounds ?? (bounds = transform.FindChild("Bounds").gameObject); }
		}

		public bool HighlightOn
		{
			get { return highlightOn; }
			set
			{
				highlightOn = value;
				UpdateHighlight();
			}
		}


		public Shape Shape
		{
			get { return shape; }
			set
			{
				// Stripes are fixed up last because UpdateShape resets the part rotations and
				// sprites they depend on.
				shape = value;
				UpdatePins();
				UpdateShape();
				UpdateStripes();
			}
		}

		public Side Side
		{
			get { return side; }
			set
			{
				side = value;

				ApplySideRotation();
				
				UpdateStripes();
			}
		}

		public Bg Bg
		{
			get { return bg; }
			set
			{
				bg = value;
				SetBg();
			}
		}

		public Mode Mode
		{
			get { return mode; }
			set
			{
				mode = value;
				ApplyMode();
			}
		}

		public bool IsMirrored
		{
			get { return isMirrored; }
			set
			{
				isMirrored = value;

				ApplySideRotation();

				UpdateStripes();
			}
		}
		#endregion

		/// <summary>
		/// Order matters: UpdateShape zeroes the part rotations, ApplySideRotation turns the
		/// parent, and only then does UpdateStripes read the resulting world angles.
		/// </summary>
		public override void __UpdatePresentation(bool forceUpdate)
		{
			UpdateHighlight();
			
			UpdateShape();

			ApplySideRotation();

			ApplyMode();

			SetBg();

			UpdateStripes();

			ShowConnected();
		}


		private void UpdateShape()
		{
			ResetShapes();
			EnableShape();
		}

		private void UpdateHighlight()
		{
			Bounds.SetActive(highlightOn);
		}

		private void ShowConnected()
		{
		}

		public GameObject ShapeObject
		{
			get { return transform.FindChild("ShapeParts").gameObject; }
		}

		public bool IsConnected
		{
			get { return isConnected; }
			set
			{
				isConnected = value;
				ShowConnected();
			}
		}

		/// <summary>
		/// Rotates first, then mirrors across the facing axis; for example, a mirrored cell facing
		/// Up gets MirorUD of the pins shifted by 3.
		/// </summary>
		public Pins Pins
		{
			get
			{
				var bySide = GetBySide();

				if (!isMirrored)
					return bySide;

				if (Side == Side.Right || Side == Side.Left)
					return bySide.MirorLR();
				else
					return bySide.MirorUD();
			}
		}

		/// <summary>
		/// Fixed and Rotatable cells cannot be dragged.
		/// </summary>
		public bool CantDrag
		{
			get { return mode == Mode.Fixed || mode == Mode.Rotatable; }
		}

		public string NumberText
		{
			get { return numberText; }
			set
			{
				numberText = value;
				UpdateNumberText();
			}
		}

		private void UpdateNumberText()
		{
			var txtTransform = transform.FindChild("NumberText");

			// Null or empty text hides the number child.
			if (string.IsNullOrEmpty(numberText))
			{
				txtTransform.gameObject.SetActive(false);
				return;
			}
			
			txtTransform.gameObject.SetActive(true);
			
			var tm = txtTransform.gameObject.GetComponent<tk2dTextMesh>();
			tm.text = numberText;
		}

		/// <summary>
		/// Right uses the stored pins unchanged, and Down, Left and Up shift them by 1, 2 and 3.
		/// Any other value returns null.
		/// </summary>
		private Pins GetBySide()
		{
			switch (Side)
			{
				case Side.Right:
					return pins;
				case Side.Down:
					return pins.Shift(1);
				case Side.Left:
					return pins.Shift(2);
				case Side.Up:
					return pins.Shift(3);
			}
			return null;
		}

		private void UpdateStripes()
		{
			var shapeObject = ShapeObject;
			var sprites = shapeObject.GetComponentsInChildren<tk2dSprite>(true);
			foreach (var sprite in sprites)
			{
				ProcessLines(sprite);
				ProcessCurves(sprite);
			}
		}

		/// <summary>
		/// Swaps a straight stripe to the other orientation when its world angle is an odd multiple
		/// of 90, such as 90 or 270. A sprite that is horizontal afterwards is then flipped if
		/// IsFlipRequired says so.
		/// </summary>
		private static void ProcessLines(tk2dSprite sprite)
		{
			var angle = Angle(sprite);

			if (sprite.CurrentSprite.name.StartsWith("Horizontal"))
			{
				if (IsRotatedBy90(angle))
					RotateSprite(sprite, "VerticalStripe");
			}
			else 
			if (sprite.CurrentSprite.name.StartsWith("Vertical"))
			{
				if (IsRotatedBy90(angle))
					RotateSprite(sprite, "HorizontalStripe");
			}

			if (sprite.CurrentSprite.name.StartsWith("Horizontal"))
			{
				if (IsFlipRequired(sprite))
					FlipSpriteByY(sprite);
			}
		}

		/// <summary>
		/// Normalizes a plain CurvedStripe to UpRight, then switches between UpRight and DownRight
		/// to match CurveAnalyzer. Each switch negates the y scale.
		/// </summary>
		private static void ProcessCurves(tk2dSprite sprite)
		{
			if (sprite.CurrentSprite.name.Equals("CurvedStripe"))
			{
				sprite.SetSprite("CurvedStripeUpRight");
			}

			var isCurveUp = new CurveAnalyzer().IsCurveUpInThePuzzle(sprite);

			if (isCurveUp && sprite.CurrentSprite.name.StartsWith("CurvedStripeDownRight"))
			{
				ReplaceCurvedSprite(sprite, "CurvedStripeUpRight");
			}

			if (!isCurveUp && sprite.CurrentSprite.name.StartsWith("CurvedStripeUpRight"))
			{
				ReplaceCurvedSprite(sprite, "CurvedStripeDownRight");
			}
		}

		private static int ApplyFlip(int angle, bool xFlip)
		{
			if (xFlip && angle == 0)
				return 90;	

			return angle;
		}

		private static void ReplaceCurvedSprite(tk2dSprite sprite, string newSpriteName)
		{
			sprite.SetSprite(newSpriteName);
			var sc = sprite.scale;
			sc.y = -sc.y;
			sprite.scale = sc;
		}

		/// <summary>
		/// The world z angle is rounded to whole degrees, and values under 10 in magnitude snap to
		/// 0. For example, 4.7 rounds to 5 and becomes 0, while 95.2 stays 95.
		/// </summary>
		public static int Angle(tk2dSprite sprite)
		{
			var angle = Mathf.RoundToInt(sprite.transform.eulerAngles.z);
			angle = Mathf.Abs(angle) < 10 ? 0 : angle;
			return angle;
		}

		/// <summary>
		/// Counts a negative sprite y scale, a negative world y scale and an angle of 180; an odd
		/// count means flip. For example, angle 180 with both scales positive counts 1.
		/// </summary>
		public static bool IsFlipRequired(tk2dSprite sprite)
		{
			var angle = Angle(sprite);
			var signX = 0;

			signX += Mathf.Sign(sprite.scale.y) < 0 ? 1 : 0;
			signX += Mathf.Sign(sprite.transform.lossyScale.y) < 0 ? 1 : 0;
			signX += IsFlipped(angle) ? 1 : 0;

			return signX%2 != 0;
		}

		private static bool IsRotatedBy90(int angle)
		{
			return Mathf.Abs(angle) % 90 == 0 && Mathf.Abs(angle) % 180 != 0;
		}

		private static bool IsFlipped(int angle)
		{
			return Mathf.Abs(angle)%180 == 0 && Mathf.Abs(angle)%360 != 0;
		}

		private static void FlipSpriteByY(tk2dSprite sprite)
		{
			var sc = sprite.scale;
			sc.y = -sc.y;
			sprite.scale = sc;
		}

		/// <summary>
		/// Besides renaming the sprite, adds 90 degrees of local rotation and swaps its x and y
		/// scale, so (1, 0.2) becomes (0.2, 1).
		/// </summary>
		private static void RotateSprite(tk2dSprite sprite, string newSpriteName)
		{
			sprite.SetSprite(newSpriteName);
			sprite.transform.SetLocalRotationZ(sprite.transform.localEulerAngles.z + 90);
			var sc = sprite.scale;
			var tmp = sc.x;
			sc.x = sc.y;
			sc.y = tmp;

			sprite.scale = sc;
		}

		private void SetBg()
		{
			var bg = transform.FindChild("Bg").GetComponent<tk2dSprite>();
			bg.SetSprite(Bg.ToString());
		}

		/// <summary>
		/// The lock overlay shows for Rotatable and Fixed; any value other than the three listed
		/// throws.
		/// </summary>
		private void ApplyMode()
		{
			var lockForeground = transform.FindChild("IsFixed").gameObject;
			lockForeground.SetActive(false);

			switch (Mode)
			{
				case Mode.Normal:
					break;
				case Mode.Rotatable:
					lockForeground.SetActive(true);
					break;
				case Mode.Fixed:
					lockForeground.SetActive(true);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Hides and unrotates every part, so parts beyond the new shape's count stay hidden.
		/// </summary>
		private void ResetShapes()
		{
			Transform shapeParts = transform.FindChild("ShapeParts");
			for (int i = 0; i < shapeParts.childCount; i++)
			{
				Transform child = shapeParts.GetChild(i);
				child.transform.localEulerAngles = new Vector3(0, 0, 0);
				child.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// ShapeParts needs at least as many children as the shape has part sprites. Part i takes
		/// the name, position and x/y scale of sprite i.
		/// </summary>
		private  void EnableShape()
		{
			Transform shapeParts = transform.FindChild("ShapeParts");
			var puzzlePart = Gamelogic.Singleton<Main>.Instance.parts.dictionary[Shape.ToString()];
			for (var i = 0; i < puzzlePart.partSprites.Count; i++)
			{
				var psh = puzzlePart.partSprites[i];
				var tmpPart = shapeParts.GetChild(i).GetComponent<tk2dSprite>();
				tmpPart.SetSprite(psh.name);
				tmpPart.transform.localPosition = new Vector3(psh.posX, psh.posY, psh.posZ);
				tmpPart.scale = new Vector3(psh.spriteScaleX, psh.spriteScaleY, 1f);
				tmpPart.gameObject.SetActive(true);
			}

		}

		/// <summary>
		/// Right is 0 degrees, Up 90, Left 180 and Down -90; mirroring negates the x scale of the
		/// whole part group.
		/// </summary>
		private void ApplySideRotation()
		{
			var shapeParts = transform.FindChild("ShapeParts");

			switch (Side)
			{
				case Side.Right:
					shapeParts.SetLocalRotationZ(0);
					break;
				case Side.Left:
					shapeParts.SetLocalRotationZ(180);
					break;
				case Side.Up:
					shapeParts.SetLocalRotationZ(90);
					break;
				case Side.Down:
					shapeParts.SetLocalRotationZ(-90);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			shapeParts.SetScaleX(isMirrored ? -1 : 1);

		}

		public override void SetAngle(float angle)
		{
			
		}

		public override void AddAngle(float angle)
		{

		}

		/// <summary>
		/// Compares this side's pins with the neighbour's opposite side, for example index 0
		/// against index 2. Pin1 pairs with the neighbour's Pin2 and the reverse, and the middle
		/// pins pair together.
		/// </summary>
		public void CheckNeighbour(Side direction, PuzzleCell puzzleCell)
		{
			var index = (int)direction;
			var side = Pins.sides[index];
			var neighbourSide = puzzleCell.Pins.sides[(index + 2) % 4];

			if (side.Pin1 && neighbourSide.Pin2)
				PinStates.sides[index].Pin1 = true;

			if (side.Pin2 && neighbourSide.Pin1)
				PinStates.sides[index].Pin2 = true;

			if (side.PinM && neighbourSide.PinM)
				PinStates.sides[index].PinM = true;
		}


		public void UpdatePins()
		{
			pins.Clear();
			if (Shape == Shape.None)
				return;

			// Both '-' and ',' separate tokens, and each token goes to the side its first letter
			// names. For example, "R1-L2,UM" gives R1 to Right, L2 to Left and UM to Up.
			var temp = Gamelogic.Singleton<Main>.Instance.parts.dictionary[Shape.ToString()].pins;
			temp = temp.Replace('-', ',');
			var arr = temp.Split(',');
			for (var i = 0; i < 4; i++)
			{
				var i1 = i;
				pins.sides[i].SetPins(arr.Where(s => s.StartsWith(sidesLetters[i1])).ToList());
			}
		}

		public void PrintPins()
		{
			var str = GetPinString(Pins);
			str += " state: ";
			str += GetPinString(PinStates);

			str += " " + IsPinsConnected();
			print(str);
		}

		public string GetPinString(Pins p)
		{
			var str = string.Empty;
			
			for (int i = 0; i < 4; i++)
				str = GetPinSideString(p, i, str);

			return str;
		}

		private string GetPinSideString(Pins p, int i, string str = "")
		{
			var pinSide = p.sides[i];
			if (pinSide.Pin1)
				str += sidesLetters[i] + "1,";

			if (pinSide.Pin2)
				str += sidesLetters[i] + "2,";

			if (pinSide.PinM)
				str += sidesLetters[i] + "M,";
			
			return str;
		}

		/// <summary>
		/// True when PinStates holds exactly this cell's pins, since both strings list the pins in
		/// the same fixed order.
		/// </summary>
		public bool IsPinsConnected()
		{
			return GetPinString(Pins).Equals(GetPinString(PinStates));
		}

		public void SetValues(PuzzleCell cell)
		{
			SetValues(cell.Side, cell.Shape, cell.IsMirrored, cell.jsonCell, cell.Bg);
		}

		/// <summary>
		/// Writes the backing fields without the setters' refreshes, then redraws once. Mode,
		/// number text and PinStates are not copied, so they stay with this cell.
		/// </summary>
		public void SetValues(Side tmpSide, Shape tmpShape, bool tmpIsMirrored, JsonCell tmpJsonCell, Bg tmpBg)
		{
			side = tmpSide;
			isMirrored = tmpIsMirrored;
			jsonCell = tmpJsonCell;
			bg = tmpBg;
			shape = tmpShape;

			__UpdatePresentation(true);

			UpdatePins();
		}
	}
}
