/*
 * Holds plain serializable records: per-character geometry, UV and advance values, and kerning
 * amounts for character pairs.
 */
using UnityEngine;

// Font data as a child object
[System.Serializable]
public class tk2dFontChar {
	public Vector3 p0, p1;
	public Vector3 uv0, uv1;
	public bool flipped;
	public Vector2[] gradientUv;
	public float advance;
	public int channel;
}

[System.Serializable]
public class tk2dFontKerning {
	public int c0, c1;
	public float amount;
}
