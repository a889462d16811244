/*
 * Computes where the primary and secondary hud windows should go around a selection rectangle, in
 * physical pixels, without moving any window. Each public method reads the DPI of the area it
 * works on and scales point sizes by DPI/96. It then finds the screen to use, either by
 * working-area overlap through GetScreenInfo or by intersecting full screen bounds.
 * GetIdealPosition tries below, above, right and left of the selection in that order, then the
 * centre of another screen, then the inside of the selection, and finally reports that the hud
 * should be minimized. The private helpers decide whether and where the secondary hud fits next to
 * the primary one. No state is kept between calls, and each public method returns a
 * HudPositionInfo, except that GetScreenDrawHudOrientation may return null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using RecorderUI.Hud;
using ObsaDex.Win32;

namespace RecorderUI.Utilities
{
	/// <summary>
	/// This class does one thing.  It calculates the ideal location of the hud controls in relation to the select
	/// rectangle (or within it if insufficient space).
	/// </summary>
	public class ControlPositioner
	{
		/// <summary>
		/// Supplies the per-screen working areas and bounds that every placement is checked
		/// against; it is queried again on each call rather than cached.
		/// </summary>
		private readonly IScreenRectanglesRetriever _screenRectanglesRetriever;
		/// <summary>
		/// Gives the DPI of a rectangle's monitor; its X value divided by 96 is the factor that
		/// turns point sizes into pixels on that monitor, e.g. 144 DPI gives 1.5.
		/// </summary>
		private readonly IDPIChecker _dpiChecker;

		public ControlPositioner(IScreenRectanglesRetriever screenRectanglesRetriever, IDPIChecker dpiChecker)
		{
			_screenRectanglesRetriever = screenRectanglesRetriever;
			_dpiChecker = dpiChecker;
		}

		/// <summary>
		///     Calculates position for the main area of parent selection (based on parent position), and the child
		///     area with child hud (doesn't do any moving of the windows)
		/// </summary>
		/// <param name="selectRectPixels">
		///     Parent selection position in pixel coordinates, relative to the big screen capture bitmap, which is normally
		///     bigger than the physical display due to High DPI
		/// </param>
		/// <param name="sizeOfControlPoints">Size of the child window in points</param>
		/// <param name="sizeOfSecondaryControlPoints">Size of the secondary control in points</param>
		/// <param name="padding">Space between select rectangle and control points, in pixels</param>
		/// <param name="reserveBottomRight">
		///     If true, reserve the right position in the select rectangle, so it will try to keep that
		///     and move the left control box instead
		/// </param>
		/// <param name="positionSecondaryOnRight">Position at an edge if true</param>
		public HudPositionInfo GetIdealPosition(Rect selectRectPixels, Size sizeOfControlPoints,
			Size sizeOfSecondaryControlPoints, double padding,
			bool startedRecording, bool reserveBottomRight = false, bool positionSecondaryOnRight = false)
		{
			// Set only when recording has started and there is no other screen and no room outside
			// the selection; the positions then stay NaN.
			var shouldMinimize = false;
			// Stays Inside when the hud ends up on another screen or inside the selection; only
			// the four outer branches change it.
			var hudPlace = HudPlacement.Inside;

			// NaN marks that no place has been found yet; the fallback block below is keyed on it,
			// so any branch that finds room must set both coordinates.
			var idealPosition = new Point(double.NaN, double.NaN);
			var idealSecondaryPosition = new Point(double.NaN, double.NaN);

			// Example: a 144 DPI monitor gives 1.5, so a 200 x 40 point control becomes 300 x 60
			// pixels.
			var dpiForRectangle = _dpiChecker.GetDpiFromRect(selectRectPixels).X / 96.0;

			// calculate points to pixel sizes
			var sizeOfControlInPixels =
				new Size(sizeOfControlPoints.Width * dpiForRectangle, sizeOfControlPoints.Height * dpiForRectangle);
			var sizeOfSecondaryInPixels =
				new Size(sizeOfSecondaryControlPoints.Width * dpiForRectangle, sizeOfSecondaryControlPoints.Height * dpiForRectangle);

			//define constant modifiers
			var screenDrawSelectRectHorizontalPadding = 2.0 * dpiForRectangle;
			// Negative, so where it is subtracted it pulls the secondary 14 scaled pixels toward
			// the primary, and where it is added the two overlap by that much.
			var screenDrawHudHorizontalPadding = -14.0 * dpiForRectangle;
			// Extra margin used only in the room tests above and below; the hud itself is still
			// placed just padding away from the selection.
			var screenDrawHudVerticalPadding = 32.0 * dpiForRectangle;

			// Uses the working area covering most of the selection, and the selection clipped to
			// it, so every test below works on the visible part only.
			var screenInfo = GetScreenInfo(selectRectPixels);
			var screenBounds = screenInfo.Bounds;
			var selectRectOnScreen = screenInfo.ScreenIntersection;

			// Below is tried first. Example at scale 1.5 with padding 10: a selection ending at
			// 900 on a screen ending at 1040 needs 900 + 60 + 10 + 48 = 1018 < 1040, so it fits;
			// the second test only restricts anything when the secondary goes on the right.
			if (selectRectOnScreen.Bottom + sizeOfControlInPixels.Height + padding + screenDrawHudVerticalPadding < screenBounds.Bottom
			    && CanPositionSecondaryOnBottom(positionSecondaryOnRight, sizeOfSecondaryInPixels, screenBounds, selectRectOnScreen))
			{
				idealPosition.Y = selectRectOnScreen.Bottom + padding;
				var selectRectCenter = (selectRectOnScreen.Left + selectRectOnScreen.Right) / 2.0;
				// Centres the primary on the selection but moves it left so its right edge stays
				// on screen. Example: centre 1800, width 300, screen right 1920 gives min(1950,
				// 1920) - 300 = 1620; the test below keeps its left edge on screen too.
				idealPosition.X = Math.Min(selectRectCenter + sizeOfControlInPixels.Width / 2.0, screenBounds.Right) - sizeOfControlInPixels.Width;
				if (idealPosition.X < screenBounds.Left)
				{
					idealPosition.X = screenBounds.Left;
				}

				hudPlace = HudPlacement.Bottom;
				idealSecondaryPosition = SecondaryPositionBottom(positionSecondaryOnRight, sizeOfSecondaryInPixels, screenBounds, selectRectOnScreen,
					idealPosition, sizeOfControlInPixels, screenDrawSelectRectHorizontalPadding, screenDrawHudHorizontalPadding, padding);
			}
			else if (selectRectOnScreen.Top - sizeOfControlInPixels.Height - padding - screenDrawHudVerticalPadding > screenBounds.Top
			         && CanPositionSecondaryOnTop(positionSecondaryOnRight, sizeOfSecondaryInPixels, screenBounds, selectRectOnScreen))
			{
				//if there's enough room above
				idealPosition.Y = selectRectOnScreen.Top - sizeOfControlInPixels.Height - padding;
				// Same centring and clamping as in the below case.
				var selectRectCenter = (selectRectOnScreen.Left + selectRectOnScreen.Right) / 2.0;
				idealPosition.X = Math.Min(selectRectCenter + sizeOfControlInPixels.Width / 2.0, screenBounds.Right) - sizeOfControlInPixels.Width;
				if (idealPosition.X < screenBounds.Left)
				{
					idealPosition.X = screenBounds.Left;
				}

				hudPlace = HudPlacement.Top;
				idealSecondaryPosition =
					SecondaryPositionTop(positionSecondaryOnRight, sizeOfSecondaryInPixels, screenBounds, selectRectOnScreen, idealPosition,
						sizeOfControlInPixels, screenDrawSelectRectHorizontalPadding, screenDrawHudHorizontalPadding, padding);
			}
			else if (selectRectOnScreen.Right + sizeOfControlInPixels.Width + padding < screenBounds.Right
			         && CanPositionSecondaryOnRight(positionSecondaryOnRight, sizeOfSecondaryInPixels, screenBounds, selectRectOnScreen))
			{
				// To the right of the selection with bottoms aligned; the secondary sits directly
				// above the primary with the same left edge.
				idealPosition.X = selectRectOnScreen.Right + padding;
				idealPosition.Y = Math.Min(selectRectOnScreen.Bottom, screenBounds.Bottom) - sizeOfControlInPixels.Height;

				idealSecondaryPosition.X = idealPosition.X;
				idealSecondaryPosition.Y = idealPosition.Y - sizeOfSecondaryInPixels.Height;

				hudPlace = HudPlacement.Right;
			}
			else if (selectRectOnScreen.Left - sizeOfControlInPixels.Width - padding > screenBounds.Left
			         && CanPositionSecondaryOnLeft(positionSecondaryOnRight, sizeOfSecondaryInPixels, screenBounds, selectRectOnScreen))
			{
				// To the left of the selection; the secondary sits above the primary with their
				// right edges aligned.
				idealPosition.X = selectRectOnScreen.Left - sizeOfControlInPixels.Width - padding;
				idealPosition.Y = Math.Min(selectRectOnScreen.Bottom, screenBounds.Bottom) - sizeOfControlInPixels.Height;

				idealSecondaryPosition.X = idealPosition.X + sizeOfControlInPixels.Width - sizeOfSecondaryInPixels.Width;
				idealSecondaryPosition.Y = idealPosition.Y - sizeOfSecondaryInPixels.Height;

				hudPlace = HudPlacement.Left;
			}

			// if no good place around the parent region for our child window, try to put the controls on a
			// monitor that we aren't capturing on
			if (double.IsNaN(idealPosition.X) || double.IsNaN(idealPosition.Y)) //we couldn't find room
			{
				// Rect.Empty stands for "no other screen found" and is tested below.
				var placeToMove = Rect.Empty;
				foreach (var screenRect in _screenRectanglesRetriever.GetScreensWorkingAreas())
				{
					// Skips the screen that holds most of the selection; the first other working
					// area in retrieval order is taken, whatever its size.
					if (screenBounds.Equals(screenRect))
					{
						continue; //don't do anything
					}

					placeToMove = screenRect;
					break;
				}

				if (!placeToMove.IsEmpty)
				{
					// Sizes are recomputed with the target screen's DPI, which may differ from the
					// selection's.
					var dpiForPlacementScreen = _dpiChecker.GetDpiFromRect(placeToMove).X / 96.0;
					var sizeOfControlInScreenPixels = new Size(sizeOfControlPoints.Width * dpiForPlacementScreen, sizeOfControlPoints.Height * dpiForPlacementScreen);
					var sizeOfSecondaryControlInScreenPixels = new Size(sizeOfSecondaryControlPoints.Width * dpiForPlacementScreen, sizeOfSecondaryControlPoints.Height * dpiForPlacementScreen);
					var centerPlacementArea = new Point(placeToMove.X + placeToMove.Width / 2.0, placeToMove.Y + placeToMove.Height / 2.0);
					idealPosition = new Point(centerPlacementArea.X - sizeOfControlInScreenPixels.Width / 2,
						centerPlacementArea.Y - sizeOfControlInScreenPixels.Height / 2);
					// Lines up the secondary's bottom edge with the primary's; it then goes right
					// or left of the primary.
					idealSecondaryPosition.Y = idealPosition.Y + sizeOfControlInScreenPixels.Height - sizeOfSecondaryControlInScreenPixels.Height;

					if (positionSecondaryOnRight)
					{
						idealSecondaryPosition.X = idealPosition.X + sizeOfControlInScreenPixels.Width;
					}
					else
					{
						idealSecondaryPosition.X = idealPosition.X - sizeOfSecondaryControlInScreenPixels.Width;
					}
				}
				else
				{
					// Before recording, both huds go inside the selection along its bottom edge,
					// padding above it; once recording has started nothing is placed and the
					// caller is told to minimize.
					if (!startedRecording)
					{
						idealPosition.Y = selectRectOnScreen.Bottom - sizeOfControlInPixels.Height - padding;
						idealSecondaryPosition.Y = selectRectOnScreen.Bottom - sizeOfSecondaryInPixels.Height - padding;

						// With reserveBottomRight both huds are packed from the selection's left
						// edge, leaving its bottom-right corner free; otherwise they are packed
						// from the right edge.
						if (reserveBottomRight)
						{
							if (positionSecondaryOnRight)
							{
								idealPosition.X = selectRectOnScreen.Left + padding;
								idealSecondaryPosition.X = idealPosition.X + sizeOfControlInPixels.Width + padding;
							}
							else
							{
								idealSecondaryPosition.X = selectRectOnScreen.Left + padding;
								idealPosition.X = idealSecondaryPosition.X + sizeOfSecondaryInPixels.Width + padding;
							}
						}
						else
						{
							// Example: selection right 1000, secondary 100 wide, primary 300 wide,
							// padding 10 gives secondary X 890 and primary X 580.
							idealSecondaryPosition.X = selectRectOnScreen.Right - sizeOfSecondaryInPixels.Width - padding;
							idealPosition.X = idealSecondaryPosition.X - sizeOfControlInPixels.Width - padding;
						}
					}
					else
					{
						shouldMinimize = true;
					}
				}
			}

			// Positions can still be NaN here, but only together with ShouldMinimize true.
			return new HudPositionInfo
			{
				PrimaryHudPos = idealPosition,
				SecondaryHudPos = idealSecondaryPosition,
				ShouldMinimize = shouldMinimize,
				HudPlacement = hudPlace
			};
		}

		/// <summary>
		///     Calculate position for recording, based on select rectangle position
		/// </summary>
		/// <param name="selectRect">the select rectangle position</param>
		/// <param name="sizeOfControl">sizeOfControl</param>
		/// <param name="sizeOfSecondaryControl">sizeOfSecondaryControl</param>
		/// <param name="reserveBottomRight">reserveBottomRight</param>
		/// <returns>return the default positions for the primary and the secondary hud</returns>
		public HudPositionInfo GetMinimizedPosition(Rect selectRect, Size sizeOfControl, Size sizeOfSecondaryControl = new Size(), bool reserveBottomRight = true)
		{
			// intersect the viewport bounds if there is overlap
			var screenBounds = _screenRectanglesRetriever.GetScreensWorkingAreas();
			// Clips the selection to each working area it overlaps, in the order they are
			// returned, so the huds land on a visible part of it.
			foreach (var screenBound in screenBounds)
			{
				if (screenBound.IntersectsWith(selectRect))
				{
					selectRect.Intersect(screenBound);
				}
			}

			// DPI is read after clipping, so it comes from the visible part of the selection.
			var dpiForRectangle = _dpiChecker.GetDpiFromRect(selectRect).X / 96.0;

			// calculate the points to pixel sizes
			var sizeOfControlInPixels = new Size(sizeOfControl.Width * dpiForRectangle, sizeOfControl.Height * dpiForRectangle);
			var sizeOfSecondaryControlInPixels = new Size(sizeOfSecondaryControl.Width * dpiForRectangle, sizeOfSecondaryControl.Height * dpiForRectangle);

			// With reserveBottomRight, the default, the primary goes in the rect's bottom-left
			// corner; otherwise it goes in the bottom-right corner, inside the rect.
			var primaryPos = reserveBottomRight
				? new Point(selectRect.Left, selectRect.Bottom - sizeOfControlInPixels.Height)
				: new Point(selectRect.Right - sizeOfControlInPixels.Width, selectRect.Bottom - sizeOfControlInPixels.Height);

			// The secondary is kept no further right than the rect allows and sits above the
			// primary, overlapping it by 26 scaled pixels. Example at scale 1.25: primary Y 700
			// and secondary height 80 give 700 - 80 + 32.5 = 652.5. With the default zero size it
			// lands at the primary's X, 26 scaled pixels below its top.
			var secondaryPos = new Point(Math.Min(primaryPos.X, selectRect.Right - sizeOfSecondaryControlInPixels.Width), primaryPos.Y - sizeOfSecondaryControlInPixels.Height + (26.0 * dpiForRectangle));

			return new HudPositionInfo
			{
				ShouldMinimize = true,
				PrimaryHudPos = primaryPos,
				SecondaryHudPos = secondaryPos,
				HudPlacement = HudPlacement.Inside
			};
		}
	
		/// <summary>
		/// Calculate position for the Secondary hud during screen drawing when recording minimized
		/// </summary>
		/// <param name="primaryHudPositionPixels">the position of the hud already rendered on the screen</param>
		/// <param name="sizeOfSecondaryPoints">the size of the window that we would like to render</param>
		/// <remarks>When recording the screen drawing mode the primary hud stays minimized and there is no screen capture
		/// there fore we really don't need to consider the size of the primary hud or the position of the selected region</remarks>
		/// <returns>return the default positions for the secondary hud</returns>
		public HudPositionInfo GetMinimizedScreenDrawRelativePosition(Rect primaryHudPositionPixels, Size sizeOfSecondaryPoints)
		{
			var dpiForRectangle = _dpiChecker.GetDpiFromRect(primaryHudPositionPixels).X / 96.0;
			var sizeOfSecondaryControlInPixels = new Size(sizeOfSecondaryPoints.Width * dpiForRectangle, sizeOfSecondaryPoints.Height * dpiForRectangle);
			var screenInfo = GetScreenInfo(primaryHudPositionPixels);
			// First tries above the primary, overlapping it by 26 scaled pixels; this is kept if
			// the secondary's top is still at or below the working area's top.
			var secondaryHudVerticalPosition = primaryHudPositionPixels.Top - sizeOfSecondaryControlInPixels.Height + (26.0 * dpiForRectangle);
			if (screenInfo.Bounds.Top <= secondaryHudVerticalPosition)
			{
				// Only SecondaryHudPos is set; the placement is Bottom when the secondary goes
				// above the primary.
				return new HudPositionInfo
				{
					HudPlacement = HudPlacement.Bottom,
					ShouldMinimize = true,
					SecondaryHudPos = new Point(primaryHudPositionPixels.Left, secondaryHudVerticalPosition),
				};
			}
			
			// Otherwise the secondary hangs from the primary's bottom edge, starting 26 scaled
			// pixels above it.
			secondaryHudVerticalPosition = primaryHudPositionPixels.Bottom - 26 * dpiForRectangle;
			return new HudPositionInfo
			{
				HudPlacement = HudPlacement.Top,
				ShouldMinimize = true,
				SecondaryHudPos = new Point(primaryHudPositionPixels.Left, secondaryHudVerticalPosition),
			};
		}

		/// <summary>
		/// Calculate position for secondary hud relative to the primary hud in a custom location
		/// </summary>
		/// <returns> return the default positions for primary and secondary hud</returns>
		public HudPositionInfo GetSecondaryHudPositionRelativeToCustomPrimary(Rect primaryHudPositionPixels, Size sizeOfSecondaryPoints)
		{
			// Starts at the primary's top-right corner.
			var defaultSecondaryHudPosition = new Point(primaryHudPositionPixels.Right, primaryHudPositionPixels.Top);
			var dpiForRectangle = _dpiChecker.GetDpiFromRect(primaryHudPositionPixels).X / 96.0;
			var sizeOfSecondaryControlInPixels = new Size(sizeOfSecondaryPoints.Width * dpiForRectangle, sizeOfSecondaryPoints.Height * dpiForRectangle);
			var screenInfo = GetScreenInfo(primaryHudPositionPixels);

			// if more room to left flip secondary hud position
			if (primaryHudPositionPixels.Right + sizeOfSecondaryControlInPixels.Width >= screenInfo.Bounds.Right)
			{
				// Example: primary right 1850, secondary 100 wide, screen right 1920: 1950 >=
				// 1920, so X becomes the primary's left minus 100.
				defaultSecondaryHudPosition.X = primaryHudPositionPixels.Left - sizeOfSecondaryControlInPixels.Width;
			}

			// if more room to above flip secondary hud position
			if (primaryHudPositionPixels.Top + sizeOfSecondaryControlInPixels.Height >= screenInfo.Bounds.Bottom)
			{
				// Aligns the secondary's bottom with the primary's when it would otherwise reach
				// the working area's bottom.
				defaultSecondaryHudPosition.Y = primaryHudPositionPixels.Bottom - sizeOfSecondaryControlInPixels.Height;
			}

			// The placement is always Bottom and only SecondaryHudPos is filled.
			return new HudPositionInfo
			{
				HudPlacement = HudPlacement.Bottom,
				ShouldMinimize = false,
				SecondaryHudPos = defaultSecondaryHudPosition,
			};
		}

		/// <summary>
		/// Picks the working area with the largest overlap with the region; a tie keeps the earlier
		/// area because the test is strictly greater. Example: a region 1000 wide with 600 on
		/// screen A and 400 on screen B gives A. If nothing overlaps, both rects stay all-NaN.
		/// </summary>
		private ScreenInfo GetScreenInfo(Rect screenRegion)
		{
			var area = 0.0;
			var screenInfo = new ScreenInfo();
			var screenBounds = _screenRectanglesRetriever.GetScreensWorkingAreas();
			foreach (var screenBound in screenBounds)
			{
				var tempRect = screenBound;
				// Rect is a struct, so tempRect is a copy, and screenBound keeps the full area
				// that is stored into Bounds.
				tempRect.Intersect(screenRegion);
				if (tempRect.IsEmpty || tempRect.Width * tempRect.Height <= area)
				{
					continue;
				}

				area = tempRect.Width * tempRect.Height;
				screenInfo.Bounds = screenBound;
				screenInfo.ScreenIntersection = tempRect;
			}

			return screenInfo;
		}

		/// <summary>
		/// Calculates the screen drawing hud position correctly on a multi display environment using display scale
		/// and monitor placement
		/// </summary>
		/// <param name="positionPixels">Screen drawing bench hud position in pixels</param>
		/// <param name="isFlipped">whether the hud needs to flip or not from current position sides</param>
		public HudPositionInfo GetScreenDrawHudOrientation(Window hud, Point positionPixels, bool isFlipped)
		{
			// Multiplied by the window's DPI factor and used as the vertical shift of the
			// secondary below.
			const double screenDrawHudHorizontalPadding = 94.0;
			//Calculate screen scale to get the actual size of the hud that appears on the screen
			var scalingFactor = ObsaDex.DPI.DPIPerMonitor.GetDpiForWindow(new WindowInteropHelper(hud).Handle) / 96.0;

			//get the hud rect in pixels
			var hudRectPixels = new Rect(
				(int)positionPixels.X,
				(int)positionPixels.Y,
				(int)(hud.ActualWidth * scalingFactor),
				(int)(hud.ActualHeight * scalingFactor));

			// Uses full screen bounds, not working areas, and the first screen touching the hud
			// wins; if none does, FirstOrDefault yields default(Rect), a zero rect at the origin.
			var monitorToPositionHud =
				_screenRectanglesRetriever.GetScreensBounds().FirstOrDefault(bounds => bounds.IntersectsWith(hudRectPixels));

			//if hud is above screen, place it at the bottom
			if (hudRectPixels.Top < monitorToPositionHud.Top && !isFlipped)
				return new HudPositionInfo
				{
					SecondaryHudPos = new Point(positionPixels.X,
						positionPixels.Y + hudRectPixels.Height - screenDrawHudHorizontalPadding * scalingFactor),
					HudPlacement = HudPlacement.Top
				};

			//if hud is below screen, place it at the top
			if (hudRectPixels.Bottom > monitorToPositionHud.Bottom && isFlipped)
				return new HudPositionInfo
				{
					SecondaryHudPos = new Point(positionPixels.X,
						positionPixels.Y - hudRectPixels.Height + screenDrawHudHorizontalPadding * scalingFactor),
					HudPlacement = HudPlacement.Bottom
				};

			// Neither edge is crossed in the direction isFlipped selects, so callers get null and
			// must check for it.
			return null;
		}

		#region TryGetMethods

		/// <summary>
		/// With positionSecondaryOnRight false, each of these four checks returns true, so the
		/// secondary never blocks a placement of the primary.
		/// </summary>
		private static bool CanPositionSecondaryOnRight(bool positionSecondaryOnRight, Size secondarySizeOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			return !positionSecondaryOnRight || CanPositionSecondary(HudPlacement.Right, secondarySizeOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen);
		}

		private static bool CanPositionSecondaryOnLeft(bool positionSecondaryOnRight, Size secondarySizeOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			return !positionSecondaryOnRight || CanPositionSecondary(HudPlacement.Left, secondarySizeOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen);
		}

		private static bool CanPositionSecondaryOnTop(bool positionSecondaryOnRight, Size secondarySizeOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			return !positionSecondaryOnRight || CanPositionSecondary(HudPlacement.Top, secondarySizeOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen);
		}

		private static bool CanPositionSecondaryOnBottom(bool positionSecondaryOnRight, Size secondarySizeOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			return !positionSecondaryOnRight || CanPositionSecondary(HudPlacement.Bottom, secondarySizeOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen);
		}

		/// <summary>
		/// Cases with when guards are tried in order. Bottom and Top accept room below or above the
		/// selection, or beside it on either side, while Left and Right accept only their own side.
		/// Sizes are tested without padding or the primary's size, and Inside or any unmatched case
		/// gives false.
		/// </summary>
		private static bool CanPositionSecondary(HudPlacement placement, Size secondarySizeOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			switch (placement)
			{
				case HudPlacement.Bottom when selectRectOnScreen.Bottom + secondarySizeOnRecordingMonitor.Height < maxAreaScreenBounds.Bottom:
				case HudPlacement.Bottom when selectRectOnScreen.Right + secondarySizeOnRecordingMonitor.Width < maxAreaScreenBounds.Right:
				case HudPlacement.Bottom when selectRectOnScreen.Left - secondarySizeOnRecordingMonitor.Width > maxAreaScreenBounds.Left:
				case HudPlacement.Top when selectRectOnScreen.Top - secondarySizeOnRecordingMonitor.Height > maxAreaScreenBounds.Top:
				case HudPlacement.Top when selectRectOnScreen.Right + secondarySizeOnRecordingMonitor.Width < maxAreaScreenBounds.Right:
				case HudPlacement.Top when selectRectOnScreen.Left - secondarySizeOnRecordingMonitor.Width > maxAreaScreenBounds.Left:
				case HudPlacement.Left when selectRectOnScreen.Left - secondarySizeOnRecordingMonitor.Width > maxAreaScreenBounds.Left:
				case HudPlacement.Right when selectRectOnScreen.Right + secondarySizeOnRecordingMonitor.Width < maxAreaScreenBounds.Right:
					return true;
				case HudPlacement.Inside:
				default:
					return false;
			}
		}
		
		/// <summary>
		/// In right mode the secondary shares the primary's top row and goes beside it when there
		/// is room below the selection; otherwise it aligns with the primary's bottom and moves to
		/// a side of the selection. Without right mode it aligns with the primary's bottom and goes
		/// to a corner.
		/// </summary>
		private static Point SecondaryPositionBottom(bool positionSecondaryOnRight, Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen, Point idealPoint, Size sizeOfControlOnRecordingMonitor, double screenDrawSelectRectHorizontalPadding, double screenDrawHudHorizontalPadding, double padding)
		{
			var idealSecondaryPoint = new Point(double.NaN, double.NaN);
			if (positionSecondaryOnRight)
			{
				idealSecondaryPoint.Y = idealPoint.Y;
				if (SecondaryFitsVertically(HudPlacement.Bottom, sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen))
				{
					idealSecondaryPoint.X = PositionSecondaryNextToPrimary(sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, idealPoint, sizeOfControlOnRecordingMonitor);
				}
				else
				{
					idealSecondaryPoint.Y = idealPoint.Y + sizeOfControlOnRecordingMonitor.Height - sizeOfSecondaryControlOnRecordingMonitor.Height;
					PositionSecondaryAlongEdge(ref idealSecondaryPoint, HudPlacement.Bottom, sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen, idealPoint, sizeOfControlOnRecordingMonitor, screenDrawHudHorizontalPadding);
				}
			}
			else
			{
				// The primary's top is the selection's bottom plus padding, so this lines up the
				// two bottom edges.
				idealSecondaryPoint.Y = selectRectOnScreen.Bottom + padding + sizeOfControlOnRecordingMonitor.Height - sizeOfSecondaryControlOnRecordingMonitor.Height;
				idealSecondaryPoint.X = PositionSecondaryOnCornerIfPossible(sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen, idealPoint, sizeOfControlOnRecordingMonitor, screenDrawSelectRectHorizontalPadding, screenDrawHudHorizontalPadding, padding);
			}

			return idealSecondaryPoint;
		}

		private static Point SecondaryPositionTop(bool positionSecondaryOnRight, Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen, Point idealPoint, Size sizeOfControlOnRecordingMonitor, double screenDrawSelectRectHorizontalPadding, double screenDrawHudHorizontalPadding, double padding)
		{
			var idealSecondaryPoint = new Point(double.NaN, double.NaN);
			if (positionSecondaryOnRight)
			{
				// Puts the secondary's bottom edge level with the primary's, both padding above
				// the selection.
				idealSecondaryPoint.Y = selectRectOnScreen.Top - sizeOfSecondaryControlOnRecordingMonitor.Height - padding;
				if (SecondaryFitsVertically(HudPlacement.Top, sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen))
				{
					idealSecondaryPoint.X = PositionSecondaryNextToPrimary(sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, idealPoint, sizeOfControlOnRecordingMonitor);
				}
				else
				{
					// Falls back to the primary's top row before moving to a side of the
					// selection.
					idealSecondaryPoint.Y = idealPoint.Y;
					PositionSecondaryAlongEdge(ref idealSecondaryPoint, HudPlacement.Top, sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen, idealPoint, sizeOfControlOnRecordingMonitor, screenDrawHudHorizontalPadding);
				}
			}
			else
			{
				// Equals the primary's Y, so the two huds are top-aligned.
				idealSecondaryPoint.Y = selectRectOnScreen.Top - sizeOfControlOnRecordingMonitor.Height - padding;
				idealSecondaryPoint.X = PositionSecondaryOnCornerIfPossible(sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen, idealPoint, sizeOfControlOnRecordingMonitor, screenDrawSelectRectHorizontalPadding, screenDrawHudHorizontalPadding, padding);
			}

			return idealSecondaryPoint;
		}

		private static double PositionSecondaryOnCornerIfPossible(Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen, Point idealPoint, Size sizeOfControlOnRecordingMonitor, double screenDrawSelectRectHorizontalPadding, double screenDrawHudHorizontalPadding, double padding)
		{
			// The left candidate is the further left of two spots: just outside the selection with
			// a 2-scaled-pixel gap, or beside the primary less padding, pulled in 14 by the
			// negative padding. Example at scale 1: selection left 500, primary X 550, secondary
			// 100 wide, padding 10 gives min(398, 454) = 398.
			var secondaryX = Math.Min(selectRectOnScreen.Left - sizeOfSecondaryControlOnRecordingMonitor.Width - screenDrawSelectRectHorizontalPadding, idealPoint.X - sizeOfSecondaryControlOnRecordingMonitor.Width - padding - screenDrawHudHorizontalPadding);
			var secondaryPlacementXRight = Math.Max(selectRectOnScreen.Right + screenDrawSelectRectHorizontalPadding, idealPoint.X + sizeOfControlOnRecordingMonitor.Width + screenDrawHudHorizontalPadding);

			// The left candidate is kept unless it touches or passes the screen's left edge; then
			// the right candidate is used, moved left so the secondary's right edge stays on
			// screen.
			return secondaryX <= maxAreaScreenBounds.Left ? Math.Min(secondaryPlacementXRight, maxAreaScreenBounds.Right - sizeOfSecondaryControlOnRecordingMonitor.Width) : secondaryX;
		}

		private static double PositionSecondaryNextToPrimary(Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Point idealPoint, Size sizeOfControlOnRecordingMonitor)
		{
			var secondaryPlacementXLeft = idealPoint.X - sizeOfSecondaryControlOnRecordingMonitor.Width;
			var secondaryPlacementXRight = idealPoint.X + sizeOfControlOnRecordingMonitor.Width;
			// Example: primary X 1600 and width 300, secondary 100 wide, screen right 1920: 1900 +
			// 100 >= 1920, so the secondary goes left, at 1500.
			return secondaryPlacementXRight + sizeOfSecondaryControlOnRecordingMonitor.Width >= maxAreaScreenBounds.Right ? secondaryPlacementXLeft : secondaryPlacementXRight;
		}

		private static void PositionSecondaryAlongEdge(ref Point idealSecondaryPoint, HudPlacement placement, Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen, Point idealPoint, Size sizeOfControlOnRecordingMonitor, double screenDrawHudHorizontalPadding)
		{
			// The selection's right side is preferred, and its left side is used otherwise.
			if (SecondaryFitsOnTheRight(sizeOfSecondaryControlOnRecordingMonitor, maxAreaScreenBounds, selectRectOnScreen))
			{
				// When the primary sticks out past the selection's right edge, the secondary's Y
				// moves to the selection's edge so it no longer shares the primary's row.
				if (selectRectOnScreen.Right < idealPoint.X + sizeOfControlOnRecordingMonitor.Width)
				{
					idealSecondaryPoint.Y = AlignYWithEdge(placement, sizeOfSecondaryControlOnRecordingMonitor, selectRectOnScreen, screenDrawHudHorizontalPadding);
				}

				idealSecondaryPoint.X = selectRectOnScreen.Right;
			}
			else
			{
				// Same on the left side when the primary starts left of the selection.
				if (selectRectOnScreen.Left > idealPoint.X)
				{
					idealSecondaryPoint.Y = AlignYWithEdge(placement, sizeOfSecondaryControlOnRecordingMonitor, selectRectOnScreen, screenDrawHudHorizontalPadding);
				}

				idealSecondaryPoint.X = selectRectOnScreen.Left - sizeOfSecondaryControlOnRecordingMonitor.Width;
			}
		}

		private static double AlignYWithEdge(HudPlacement placement, Size sizeOfSecondaryControlOnRecordingMonitor, Rect selectRectOnScreen, double screenDrawHudHorizontalPadding)
		{
			// Because the padding is negative, Bottom puts the secondary's bottom 14 scaled pixels
			// below the selection's bottom, and Top puts its top 14 above the selection's top.
			// Example at scale 1: bottom 800 and height 100 give 714.
			return placement == HudPlacement.Bottom ? selectRectOnScreen.Bottom - sizeOfSecondaryControlOnRecordingMonitor.Height - screenDrawHudHorizontalPadding : selectRectOnScreen.Top + screenDrawHudHorizontalPadding;
		}

		/// <summary>
		/// Only Top and Bottom are handled, and any other placement gives false; the tests are
		/// strict and ignore padding.
		/// </summary>
		private static bool SecondaryFitsVertically(HudPlacement placement, Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			switch (placement)
			{
				case HudPlacement.Top:
					return selectRectOnScreen.Top - sizeOfSecondaryControlOnRecordingMonitor.Height > maxAreaScreenBounds.Top;
				case HudPlacement.Bottom:
					return selectRectOnScreen.Bottom + sizeOfSecondaryControlOnRecordingMonitor.Height < maxAreaScreenBounds.Bottom;
				default:
					return false;
			}
		}

		private static bool SecondaryFitsOnTheRight(Size sizeOfSecondaryControlOnRecordingMonitor, Rect maxAreaScreenBounds, Rect selectRectOnScreen)
		{
			return selectRectOnScreen.Right + sizeOfSecondaryControlOnRecordingMonitor.Width < maxAreaScreenBounds.Right;
		}

		#endregion
	}
}
