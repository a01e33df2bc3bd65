/*
 * Holds a color as hue in degrees within [0, 360), saturation, lightness and alpha, and converts
 * to and from Unity's Color with the standard HSL formulas. The implicit operators let either type
 * stand in for the other.
 */
using UnityEngine;

public struct HSLColor
{
	public float h;
	public float s;
	public float l;
	public float a;
	
	public HSLColor(float h, float s, float l, float a)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}
	
	public HSLColor(float h, float s, float l)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = 1f;
	}
	
	public HSLColor(Color c)
	{
		HSLColor temp = HSLColor.FromRGBA(c);
		this.h = temp.h;
		this.s = temp.s;
		this.l = temp.l;
		this.a = temp.a;
	}

	public static HSLColor FromRGBA(Color c)
	{
		float h,s,l;

		float a = c.a;

		float cmin = Mathf.Min(c.r, c.g, c.b);
		float cmax = Mathf.Max (c.r, c.g, c.b);
		
		l = (cmin + cmax) / 2.0f;
		if (cmin == cmax)
		{
			s = 0.0f;
			h = 0.0f;
		}
		else
		{
			float delta = cmax - cmin;
			// Example: RGB (1, 0.5, 0) gives cmax 1, cmin 0, l 0.5, s 1/1 = 1, and hue (0.5 - 0)/1
			// = 0.5 sector, which is 30 degrees.
			s = l <= 0.5f ? delta / (cmax + cmin) : delta / (2.0f - (cmax + cmin));
			h = 0f;

			if (c.r == cmax)
				h = (c.g - c.b) / delta;
			else if (c.g == cmax)
				h = 2.0f + (c.b - c.r) / delta;
			else if (c.b == cmax)
				h = 4.0f + (c.r - c.g) / delta;
			
			// Repeat wraps negative red-sector values; (g - b)/delta = -0.5 becomes -30, then 330.
			h = Mathf.Repeat(h * 60, 360);
		}

		return new HSLColor(h, s, l, a);
	}
	
	public Color ToRGBA()
	{
		float r;
		float g;
		float b;

		float a = this.a;

		float rm1, rm2;
		// rm2 and rm1 are the upper and lower channel bounds; Value interpolates between them by
		// hue.
		rm2 = this.l <= 0.5 ? this.l * (1 + this.s) : this.l + this.s - this.l * this.s;
		rm1 = 2.0f * this.l - rm2;
		
		if (this.s == 0)
		{
			// it's gray
			float col = this.l;
			r = col;
			g = col;
			b = col;
		}
		else
		{
			// Red is sampled 120 degrees ahead of the hue and blue 120 behind; Value wraps each
			// into [0, 360).
			r = Value(rm1, rm2, this.h + 120);
			g = Value(rm1, rm2, this.h);
			b = Value(rm1, rm2, this.h - 120);
		}
		
		return new Color(r, g, b, a);
	}

	private static float Value(float n1, float n2, float hue)
	{
		hue = Mathf.Repeat(hue, 360);

		if (hue < 60)
			return n1 + (n2 - n1) * hue / 60f;
		else if (hue < 180)
			return n2;
		else if (hue < 240)
			return n1 + (n2 - n1) * (240 - hue) / 60f;
		else
			return n1;
	}

	public static implicit operator HSLColor(Color src)
	{
		return FromRGBA(src);
	}
	
	public static implicit operator Color(HSLColor src)
	{
		return src.ToRGBA();
	}
}
