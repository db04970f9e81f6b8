/*
 * Draws a Windows Forms button entirely by hand in one of five looks, picked in OnPaint by
 * priority: a navigation row when NavIndex is non-negative, then the audio icon, the book link,
 * the round play button, and otherwise a flat bordered rectangle. Public fields set the look and
 * state; they are plain fields that trigger no repaint, so a caller changing them must Invalidate.
 * Navigation rows ease their hover and selection highlight through AnimateNav, which a caller
 * invokes repeatedly until it returns false. The other looks switch instantly on mouse enter and
 * leave.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

internal class TacticalButton : Button
{
	/// <summary>
	/// Marks the current choice. It drives the nav highlight target and, in the flat look, the
	/// fill, the border and the left accent bar.
	/// </summary>
	public bool Selected;

	public bool Primary;

	/// <summary>
	/// Highlight colour used for borders, icons, the nav underline and arrow, and focus marks.
	/// </summary>
	public Color Accent = Color.FromArgb(148, 211, 200);

	private bool hover;

	/// <summary>
	/// Icon id for NavIcon; the default of −1 means the button is not a navigation row.
	/// </summary>
	public int NavIndex = -1;

	/// <summary>
	/// Only the nav look reads it. Below 0.99, a dark overlay with alpha (1 − Reveal) × 240 covers
	/// the row, so 0.5 gives alpha 120.
	/// </summary>
	public float Reveal = 1f;

	public bool RoundPlay;

	public bool AudioIcon;

	public bool Muted;

	public bool BookStyle;

	/// <summary>
	/// Phase in radians for the round play look. The ring and arc brightness follow its sine, and
	/// the arc turns 34 degrees per unit.
	/// </summary>
	public float Pulse;

	/// <summary>
	/// Eased 0–1 copies of hover and Selected, moved only by AnimateNav and read only by PaintNav.
	/// </summary>
	private float hoverAmount;

	private float activeAmount;

	/// <summary>
	/// Shared by all instances and run on mouse enter of an enabled button.
	/// </summary>
	public static Action HoverSound;

	/// <summary>
	/// Clips the control to the ellipse of its current size. The clip is not recomputed on resize,
	/// so call this after the final size is set. The old region is disposed only after the new one
	/// is assigned.
	/// </summary>
	public void ShapeCircle()
	{
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddEllipse(0, 0, base.Width, base.Height);
			Region region = Region;
			Region = new Region(graphicsPath);
			if (region != null)
			{
				region.Dispose();
			}
		}
	}

	/// <summary>
	/// Each call moves hoverAmount 16% and activeAmount 18% of the remaining way to their targets,
	/// then repaints; hover rising from 0 goes to 0.16, then 0.294. It returns false once both are
	/// within 0.012 of target, or for non-nav buttons, telling the caller no more ticks are needed.
	/// </summary>
	public bool AnimateNav()
	{
		if (NavIndex < 0)
		{
			return false;
		}
		float hoverTarget = (hover ? 1 : 0);
		float activeTarget = (Selected ? 1 : 0);
		if (Math.Abs(hoverTarget - hoverAmount) < 0.012f && Math.Abs(activeTarget - activeAmount) < 0.012f)
		{
			return false;
		}
		hoverAmount += (hoverTarget - hoverAmount) * 0.16f;
		activeAmount += (activeTarget - activeAmount) * 0.18f;
		Invalidate();
		return true;
	}

	/// <summary>
	/// Blends each RGB channel linearly with t clamped to 0–1. The result is opaque because the
	/// inputs' alpha is dropped. Mixing (0,0,0) with (200,100,50) at t = 0.5 gives (100,50,25).
	/// </summary>
	private static Color Mix(Color a, Color b, float t)
	{
		t = Math.Max(0f, Math.Min(1f, t));
		return Color.FromArgb((int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));
	}

	/// <summary>
	/// Strokes icon id in an 18 × 18 design grid, offset to (x, y) and scaled by z; ids outside 0–9
	/// draw nothing. The graphics state is saved and restored, so the caller's later drawing keeps
	/// its own transform.
	/// </summary>
	private void NavIcon(Graphics g, int id, float x, float y, float z, Color c)
	{
		GraphicsState state = g.Save();
		g.TranslateTransform(x, y);
		g.ScaleTransform(z, z);
		using (Pen pen = new Pen(c, 1.35f))
		{
			pen.StartCap = LineCap.Round;
			pen.EndCap = LineCap.Round;
			pen.LineJoin = LineJoin.Round;
			switch (id)
			{
			case 0:
				g.DrawLines(pen, new PointF[3]
				{
					new PointF(1f, 8f),
					new PointF(9f, 1f),
					new PointF(17f, 8f)
				});
				g.DrawLines(pen, new PointF[8]
				{
					new PointF(3f, 7f),
					new PointF(3f, 17f),
					new PointF(7f, 17f),
					new PointF(7f, 11f),
					new PointF(11f, 11f),
					new PointF(11f, 17f),
					new PointF(15f, 17f),
					new PointF(15f, 7f)
				});
				break;
			case 1:
			{
				for (int i = 0; i < 3; i++)
				{
					float lineY = 3 + i * 6;
					float knobX = ((i == 1) ? 12 : 6);
					g.DrawLine(pen, 1f, lineY, 17f, lineY);
					// Each knob is filled with a dark colour before its outline, so the line
					// beneath it is hidden.
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(14, 24, 29)))
					{
						g.FillEllipse(brush, knobX - 2f, lineY - 2f, 4f, 4f);
					}
					g.DrawEllipse(pen, knobX - 2f, lineY - 2f, 4f, 4f);
				}
				break;
			}
			case 2:
				g.DrawLines(pen, new PointF[7]
				{
					new PointF(1f, 4f),
					new PointF(7f, 4f),
					new PointF(9f, 6f),
					new PointF(17f, 6f),
					new PointF(17f, 16f),
					new PointF(1f, 16f),
					new PointF(1f, 4f)
				});
				g.DrawLine(pen, 3, 9, 15, 9);
				break;
			case 3:
				g.DrawEllipse(pen, 1, 1, 16, 16);
				g.DrawEllipse(pen, 5, 1, 8, 16);
				g.DrawLine(pen, 2, 9, 16, 9);
				break;
			case 4:
				g.DrawEllipse(pen, 1, 1, 16, 16);
				g.DrawLine(pen, 9, 8, 9, 13);
				g.DrawLine(pen, 9f, 5f, 9f, 5.5f);
				break;
			case 5:
				g.DrawLines(pen, new PointF[4]
				{
					new PointF(8f, 2f),
					new PointF(2f, 2f),
					new PointF(2f, 16f),
					new PointF(8f, 16f)
				});
				g.DrawLine(pen, 6, 9, 17, 9);
				g.DrawLines(pen, new PointF[3]
				{
					new PointF(13f, 5f),
					new PointF(17f, 9f),
					new PointF(13f, 13f)
				});
				break;
			case 6:
				g.DrawLine(pen, 2, 9, 17, 9);
				g.DrawLines(pen, new PointF[3]
				{
					new PointF(7f, 4f),
					new PointF(2f, 9f),
					new PointF(7f, 14f)
				});
				break;
			// The audio look in OnPaint draws this id as well.
			case 7:
				g.DrawPolygon(pen, new PointF[6]
				{
					new PointF(1f, 6f),
					new PointF(5f, 6f),
					new PointF(10f, 2f),
					new PointF(10f, 16f),
					new PointF(5f, 12f),
					new PointF(1f, 12f)
				});
				g.DrawArc(pen, 7, 4, 8, 10, -65, 130);
				break;
			case 8:
				g.DrawLines(pen, new PointF[6]
				{
					new PointF(1f, 12f),
					new PointF(5f, 12f),
					new PointF(8f, 4f),
					new PointF(11f, 15f),
					new PointF(14f, 8f),
					new PointF(17f, 8f)
				});
				break;
			case 9:
				g.DrawPolygon(pen, new PointF[5]
				{
					new PointF(3f, 1f),
					new PointF(12f, 1f),
					new PointF(15f, 4f),
					new PointF(15f, 17f),
					new PointF(3f, 17f)
				});
				g.DrawLine(pen, 6, 1, 6, 5);
				g.DrawLine(pen, 9, 1, 9, 5);
				g.DrawRectangle(pen, 6, 10, 6, 4);
				break;
			}
		}
		g.Restore(state);
	}

	private void PaintNav(Graphics g)
	{
		// Everything is laid out in units of Height / 43, so a 43-pixel row draws at 1:1 and an
		// 86-pixel row at 2:1.
		float scale = base.Height / 43f;
		float active = activeAmount;
		float hovered = hoverAmount;
		Rectangle rect = new Rectangle(0, 0, base.Width, base.Height);
		Color background = Color.FromArgb(13, 22, 27);
		// Hover alone reaches at most 0.65, so only a selected row gets the full glow; the panel
		// alpha is glow × 175, so 0.65 gives 113.
		float glow = Math.Max(active, hovered * 0.65f);
		g.Clear(background);
		if (glow > 0.01f)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				// Panel with a clipped top-right corner, inset 4 units at top and bottom.
				path.AddPolygon(new PointF[5]
				{
					new PointF(0f, 4f * scale),
					new PointF(base.Width - 13f * scale, 4f * scale),
					new PointF(base.Width - 2f * scale, 15f * scale),
					new PointF(base.Width - 2f * scale, base.Height - 4f * scale),
					new PointF(0f, base.Height - 4f * scale)
				});
				using (LinearGradientBrush brush = new LinearGradientBrush(rect, Color.FromArgb((int)(glow * 175f), 36, 86, 86), Color.FromArgb((int)(glow * 50f), 25, 49, 55), 0f))
				{
					g.FillPath(brush, path);
				}
				using (Pen pen = new Pen(Color.FromArgb((int)(glow * 110f), 119, 206, 193)))
				{
					g.DrawPath(pen, path);
				}
			}
			using (Pen accentPen = new Pen(Color.FromArgb((int)(glow * 205f), Accent), 1.4f * scale))
			{
				g.DrawLine(accentPen, 5f * scale, 7f * scale, 32f * scale, 7f * scale);
			}
		}
		Color textColor = Mix(Color.FromArgb(147, 167, 170), Color.FromArgb(230, 247, 242), Math.Max(active, hovered * 0.8f));
		Color iconColor = Mix(Color.FromArgb(105, 140, 145), Accent, Math.Max(active, hovered));
		// Icon and text slide right by up to 4 units as hover or selection grows.
		float shift = 4f * scale * Math.Max(hovered, active);
		NavIcon(g, NavIndex, 12f * scale + shift, 12f * scale, scale, iconColor);
		using (Font font = new Font("Segoe UI Semibold", 14f * scale, FontStyle.Regular, GraphicsUnit.Pixel))
		{
			using (SolidBrush textBrush = new SolidBrush(textColor))
			{
				using (StringFormat stringFormat = new StringFormat())
				{
					stringFormat.LineAlignment = StringAlignment.Center;
					stringFormat.Trimming = StringTrimming.EllipsisCharacter;
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
					// Text starts after the 42-unit icon area and stops 25 units short of the
					// right edge, leaving room for the arrow; overflow ends in an ellipsis.
					g.DrawString(Text, font, textBrush, new RectangleF(42f * scale + shift, 0f, base.Width - 67f * scale, base.Height), stringFormat);
				}
			}
		}
		if (active > 0.02f)
		{
			using (Pen arrowPen = new Pen(Color.FromArgb((int)(active * 230f), Accent), 1.4f * scale))
			{
				g.DrawLines(arrowPen, new PointF[3]
				{
					new PointF(base.Width - 19f * scale, 17f * scale),
					new PointF(base.Width - 14f * scale, 21f * scale),
					new PointF(base.Width - 19f * scale, 25f * scale)
				});
			}
		}
		if (Reveal < 0.99f)
		{
			using (SolidBrush fadeBrush = new SolidBrush(Color.FromArgb((int)((1f - Reveal) * 240f), 15, 24, 29)))
			{
				g.FillRectangle(fadeBrush, rect);
			}
		}
		// Drawn last, so the focus rectangle sits above the reveal overlay.
		if (Focused && ShowFocusCues)
		{
			ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(rect, -3, -3), textColor, background);
		}
	}

	public TacticalButton()
	{
		base.FlatStyle = FlatStyle.Flat;
		FlatAppearance.BorderSize = 0;
		base.Cursor = Cursors.Hand;
		base.TabStop = true;
		// UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint, and double
		// buffering keeps the animated nav highlight from flickering.
		SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		ForeColor = Color.White;
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		LauncherVisual.TraceS("down " + Text);
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		LauncherVisual.TraceS("up " + Text + " " + e.Location);
		base.OnMouseUp(e);
	}

	protected override void OnClick(EventArgs e)
	{
		// The trace is written before base handling, so it precedes any Click handlers.
		LauncherVisual.TraceS("click " + Text);
		base.OnClick(e);
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		hover = true;
		if (base.Enabled && HoverSound != null)
		{
			HoverSound();
		}
		// Repainting switches the non-nav looks' hover colours at once; nav rows change only as
		// AnimateNav moves hoverAmount.
		Invalidate();
		base.OnMouseEnter(e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		hover = false;
		Invalidate();
		base.OnMouseLeave(e);
	}

	protected override void OnEnabledChanged(EventArgs e)
	{
		Invalidate();
		base.OnEnabledChanged(e);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
		// The checks below are ordered, so a button with several look flags set shows only the
		// first match.
		if (NavIndex >= 0)
		{
			PaintNav(graphics);
			return;
		}
		if (AudioIcon)
		{
			graphics.Clear(Color.FromArgb(8, 13, 16));
			// Scale is the shorter side over 28. The icon is 18 units wide, so subtracting 9 ×
			// scale from the centre centres it.
			float scale = Math.Min(base.Width, base.Height) / 28f;
			NavIcon(graphics, 7, base.Width / 2f - 9f * scale, base.Height / 2f - 9f * scale, scale, Muted ? Color.FromArgb(100, 116, 118) : Accent);
			if (Muted)
			{
				using (Pen mutePen = new Pen(Color.FromArgb(225, 120, 109), 1.6f * scale))
				{
					graphics.DrawLine(mutePen, base.Width * 0.28f, base.Height * 0.76f, base.Width * 0.72f, base.Height * 0.24f);
				}
			}
			// The frame marks hover and focus alike.
			if (hover || Focused)
			{
				using (Pen framePen = new Pen(Accent))
				{
					graphics.DrawRectangle(framePen, 1, 1, base.Width - 3, base.Height - 3);
				}
			}
			return;
		}
		if (BookStyle)
		{
			graphics.Clear(Color.FromArgb(16, 28, 33));
			// Units are Height / 36. Text begins 31 units in, after the book outline, and leaves
			// 21 units on the right for the chevron.
			float unit = base.Height / 36f;
			float middleY = base.Height / 2f;
			Color color = (hover ? Color.FromArgb(229, 255, 245) : Accent);
			using (Pen bookPen = new Pen(color, 1.35f * unit))
			{
				bookPen.LineJoin = LineJoin.Round;
				graphics.DrawLines(bookPen, new PointF[7]
				{
					new PointF(9f * unit, middleY - 8f * unit),
					new PointF(17f * unit, middleY - 6f * unit),
					new PointF(25f * unit, middleY - 8f * unit),
					new PointF(25f * unit, middleY + 7f * unit),
					new PointF(17f * unit, middleY + 9f * unit),
					new PointF(9f * unit, middleY + 7f * unit),
					new PointF(9f * unit, middleY - 8f * unit)
				});
				graphics.DrawLine(bookPen, 17f * unit, middleY - 6f * unit, 17f * unit, middleY + 9f * unit);
				graphics.DrawLine(bookPen, 8f * unit, base.Height - 3, base.Width - 10f * unit, base.Height - 3);
				graphics.DrawLines(bookPen, new PointF[3]
				{
					new PointF(base.Width - 16f * unit, middleY - 3f * unit),
					new PointF(base.Width - 12f * unit, middleY),
					new PointF(base.Width - 16f * unit, middleY + 3f * unit)
				});
			}
			TextRenderer.DrawText(graphics, Text, Font, new Rectangle((int)(31f * unit), 0, base.Width - (int)(52f * unit), base.Height), color, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
			return;
		}
		if (RoundPlay)
		{
			graphics.Clear(Color.FromArgb(14, 23, 28));
			// The diameter leaves a 2-pixel margin on the shorter side.
			float diameter = Math.Min(base.Width, base.Height) - 4;
			float centerX = base.Width / 2f;
			float centerY = base.Height / 2f;
			RectangleF circle = new RectangleF(centerX - diameter / 2f, centerY - diameter / 2f, diameter, diameter);
			using (LinearGradientBrush brush = new LinearGradientBrush(circle, Color.FromArgb(54, 94, 99), Color.FromArgb(22, 42, 49), 65f))
			{
				graphics.FillEllipse(brush, circle);
			}
			// Glow runs from 0 to 1 with the sine of Pulse, so the ring alpha spans 100–185 and
			// the arc alpha 145–240.
			float glow = 0.5f + 0.5f * (float)Math.Sin(Pulse);
			using (Pen ringPen = new Pen(Color.FromArgb((int)(100f + 85f * glow), 121, 223, 212), 1.8f))
			{
				graphics.DrawEllipse(ringPen, circle);
			}
			using (Pen innerPen = new Pen(Color.FromArgb(55, 166, 224, 217), 1f))
			{
				graphics.DrawEllipse(innerPen, centerX - diameter * 0.39f, centerY - diameter * 0.39f, diameter * 0.78f, diameter * 0.78f);
			}
			using (Pen arcPen = new Pen(Color.FromArgb((int)(145f + 95f * glow), 158, 238, 218), 2.5f))
			{
				// The 82-degree arc starts at the top and rotates 34 degrees per unit of Pulse.
				graphics.DrawArc(arcPen, circle, -90f + Pulse * 34f, 82f);
			}
			if (base.Enabled && hover)
			{
				using (SolidBrush hoverBrush = new SolidBrush(Color.FromArgb(35, 160, 241, 220)))
				{
					graphics.FillEllipse(hoverBrush, circle);
				}
			}
			using (SolidBrush playBrush = new SolidBrush(base.Enabled ? Color.FromArgb(225, 255, 247) : Color.FromArgb(168, 202, 199)))
			{
				graphics.FillPolygon(playBrush, new PointF[3]
				{
					new PointF(centerX - diameter * 0.11f, centerY - diameter * 0.19f),
					new PointF(centerX + diameter * 0.21f, centerY),
					new PointF(centerX - diameter * 0.11f, centerY + diameter * 0.19f)
				});
			}
			if (Focused && ShowFocusCues)
			{
				using (Pen focusPen = new Pen(Accent))
				{
					graphics.DrawEllipse(focusPen, centerX - diameter * 0.3f, centerY - diameter * 0.3f, diameter * 0.6f, diameter * 0.6f);
				}
			}
			return;
		}
		// One pixel narrower and shorter, because DrawRectangle strokes the right and bottom edges
		// one pixel beyond the given size.
		Rectangle rect = new Rectangle(0, 0, base.Width - 1, base.Height - 1);
		// Fill priority is Primary (coloured by enabled state), then Selected, then hover, then
		// idle.
		Color fillColor = (Primary ? (base.Enabled ? Color.FromArgb(140, 209, 194) : Color.FromArgb(48, 70, 71)) : (Selected ? Color.FromArgb(35, 62, 66) : (hover ? Color.FromArgb(32, 44, 48) : Color.FromArgb(17, 27, 31))));
		using (SolidBrush fillBrush = new SolidBrush(fillColor))
		{
			graphics.FillRectangle(fillBrush, rect);
		}
		using (Pen borderPen = new Pen(Selected || Primary || hover ? Accent : Color.FromArgb(53, 70, 73)))
		{
			graphics.DrawRectangle(borderPen, rect);
		}
		// A 3-pixel accent bar on the left marks a selected non-primary button.
		if (Selected && !Primary)
		{
			using (SolidBrush accentBrush = new SolidBrush(Accent))
			{
				graphics.FillRectangle(accentBrush, 0, 0, 3, base.Height);
			}
		}
		Color foreColor = (Primary ? (base.Enabled ? Color.FromArgb(10, 24, 25) : Color.FromArgb(182, 202, 199)) : (base.Enabled ? Color.FromArgb(222, 233, 229) : Color.FromArgb(136, 151, 151)));
		TextRenderer.DrawText(graphics, Text, Font, rect, foreColor, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
		if (Focused && ShowFocusCues)
		{
			ControlPaint.DrawFocusRectangle(graphics, Rectangle.Inflate(rect, -4, -4), foreColor, fillColor);
		}
	}
}
