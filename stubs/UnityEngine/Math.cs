// Stand-in for Unity's math types: vectors, Quaternion, Matrix4x4, Mathf, Rect, Color and Random, with real maths.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace UnityEngine;

/// <summary>
/// Implements Unity's maths value types with plain float arithmetic: vectors with exact Equals but
/// a tolerant == where one is defined, quaternions built from AngleAxis products and turned back
/// into Euler angles through rotation-matrix terms, a column-major Matrix4x4 indexed through its
/// fields, Mathf helpers, Rect, Color and a Random with a fixed seed.
/// </summary>
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 up => new Vector2(0, 1);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public override bool Equals(object o) => o is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
	public override int GetHashCode() => HashCode.Combine(x, y);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 left => new Vector3(-1, 0, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => MathF.Sqrt(sqrMagnitude);
	public Vector3 normalized => Normalize(this);
	public void Normalize() { this = Normalize(this); }
	public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1E-05f ? v / m : zero; }
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	/// <summary>
	/// A zero vector gives 90 here, unlike Unity, which returns 0: in Angle(zero, forward), zero
	/// normalizes to zero, the dot product is 0 and Acos(0) is 90 degrees.
	/// </summary>
	public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * Mathf.Rad2Deg;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
	public static Vector3 Project(Vector3 v, Vector3 onNormal) {
		float d = Dot(onNormal, onNormal);
		return d < float.Epsilon ? zero : onNormal * Dot(v, onNormal) / d;
	}
	// Spherical interpolation of direction, linear of length (as Unity's).
	public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
		t = Mathf.Clamp01(t);
		float la = a.magnitude, lb = b.magnitude;
		if (la < 1E-06f || lb < 1E-06f) return Lerp(a, b, t);
		Vector3 na = a / la, nb = b / lb;
		float dot = Mathf.Clamp(Dot(na, nb), -1, 1);
		if (dot > 0.9999f) return Lerp(a, b, t);
		Vector3 rel = nb - na * dot;
		if (rel.sqrMagnitude < 1E-10f) {
			rel = Cross(na, right);
			if (rel.sqrMagnitude < 1E-06f) rel = Cross(na, up);
		}
		float th = MathF.Acos(dot) * t;
		return (na * MathF.Cos(th) + rel.normalized * MathF.Sin(th)) * (la + (lb - la) * t);
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

public struct Vector4 {
	public float x, y, z, w;
	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Vector4 zero => new Vector4(0, 0, 0, 0);
	public float sqrMagnitude => Dot(this, this);
	public static float Dot(Vector4 a, Vector4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
	public static bool operator ==(Vector4 a, Vector4 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);
	public override bool Equals(object o) => o is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	static Quaternion Normalized(Quaternion q) {
		float m = MathF.Sqrt(Dot(q, q));
		return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		if (axis.sqrMagnitude < 1E-12f) return identity;
		axis = axis.normalized;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
	}
	// Unity's order: z about Z, then x about X, then y about Y.
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public Vector3 eulerAngles {
		get {
			float m12 = 2 * (y * z - x * w), ax;
			float ay, az;
			if (MathF.Abs(m12) < 0.99999f) {
				ax = MathF.Asin(-m12);
				ay = MathF.Atan2(2 * (x * z + y * w), 1 - 2 * (x * x + y * y));
				az = MathF.Atan2(2 * (x * y + z * w), 1 - 2 * (x * x + z * z));
			} else {
				ax = m12 < 0 ? MathF.PI / 2 : -MathF.PI / 2;
				ay = MathF.Atan2(-2 * (x * z - y * w), 1 - 2 * (y * y + z * z));
				az = 0;
			}
			return new Vector3(Mathf.Repeat(ax * Mathf.Rad2Deg, 360), Mathf.Repeat(ay * Mathf.Rad2Deg, 360), Mathf.Repeat(az * Mathf.Rad2Deg, 360));
		}
		set { this = Euler(value); }
	}
	public static Quaternion Inverse(Quaternion q) {
		float n = Dot(q, q);
		return n < Mathf.Epsilon ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
	}
	public static float Angle(Quaternion a, Quaternion b) {
		float d = MathF.Min(MathF.Abs(Dot(a, b)), 1);
		return d > 0.999999f ? 0 : MathF.Acos(d) * 2 * Mathf.Rad2Deg;
	}
	// Rotation whose columns are the given right, up and forward axes (orthonormal).
	internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f) {
		float t = r.x + u.y + f.z, s;
		if (t > 0) {
			s = MathF.Sqrt(t + 1) * 2;
			return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
		} else if (r.x > u.y && r.x > f.z) {
			s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
			return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		} else if (u.y > f.z) {
			s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
			return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
		}
		s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
		return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
	}
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		// A zero forward vector returns identity silently, unlike Unity, which also logs that the
		// look rotation viewing vector is zero.
		if (forward.sqrMagnitude < 1E-12f) return identity;
		forward = forward.normalized;
		Vector3 r = Vector3.Cross(up, forward);
		if (r.sqrMagnitude < 1E-12f) return FromToRotation(Vector3.forward, forward);
		r = r.normalized;
		return FromBasis(r, Vector3.Cross(forward, r), forward);
	}
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
		from = from.normalized; to = to.normalized;
		float d = Vector3.Dot(from, to);
		if (d >= 1 - 1E-06f) return identity;
		if (d <= -1 + 1E-06f) {
			Vector3 ax = Vector3.Cross(Vector3.right, from);
			if (ax.sqrMagnitude < 1E-06f) ax = Vector3.Cross(Vector3.up, from);
			return AngleAxis(180, ax);
		}
		Vector3 c = Vector3.Cross(from, to);
		float s = MathF.Sqrt((1 + d) * 2);
		return new Quaternion(c.x / s, c.y / s, c.z / s, s / 2);
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
	static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t) {
		float d = Dot(a, b);
		if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
		float wa = 1 - t, wb = t;
		if (d < 0.9995f) {
			float th = MathF.Acos(d), s = MathF.Sin(th);
			wa = MathF.Sin((1 - t) * th) / s; wb = MathF.Sin(t * th) / s;
		}
		return Normalized(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
	}
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float sb = Dot(a, b) < 0 ? -t : t;
		return Normalized(new Quaternion(a.x * (1 - t) + b.x * sb, a.y * (1 - t) + b.y * sb, a.z * (1 - t) + b.z * sb, a.w * (1 - t) + b.w * sb));
	}
	public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
		l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
		l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
		l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
		l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);
	public static Vector3 operator *(Quaternion q, Vector3 p) {
		float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2;
		float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
		float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
		return new Vector3((1 - (yy + zz)) * p.x + (xy - wz) * p.y + (xz + wy) * p.z,
			(xy + wz) * p.x + (1 - (xx + zz)) * p.y + (yz - wx) * p.z,
			(xz - wy) * p.x + (yz + wx) * p.y + (1 - (xx + yy)) * p.z);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
}

// Fields are laid out column by column, as Unity's; this[i] = this[i % 4, i / 4].
public struct Matrix4x4 {
	public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
	public float this[int i] {
		get { if ((uint)i > 15) throw new IndexOutOfRangeException(); return Unsafe.Add(ref m00, i); }
		set { if ((uint)i > 15) throw new IndexOutOfRangeException(); Unsafe.Add(ref m00, i) = value; }
	}
	public float this[int row, int col] { get => this[row + col * 4]; set => this[row + col * 4] = value; }
	public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
	public Vector4 GetColumn(int c) => new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]);
	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
		Vector3 r = q * Vector3.right * s.x, u = q * Vector3.up * s.y, f = q * Vector3.forward * s.z;
		return new Matrix4x4 { m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1 };
	}
	public static Matrix4x4 Perspective(float fov, float aspect, float near, float far) {
		float c = 1 / MathF.Tan(fov * Mathf.Deg2Rad / 2), d = near - far;
		return new Matrix4x4 { m00 = c / aspect, m11 = c, m22 = (far + near) / d, m23 = 2 * far * near / d, m32 = -1 };
	}
	public static Matrix4x4 Ortho(float l, float r, float b, float t, float n, float f) => new Matrix4x4 {
		m00 = 2 / (r - l), m11 = 2 / (t - b), m22 = -2 / (f - n), m03 = -(r + l) / (r - l), m13 = -(t + b) / (t - b), m23 = -(f + n) / (f - n), m33 = 1 };
	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
		var m = new Matrix4x4();
		for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
		return m;
	}
	public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.GetColumn(0) == b.GetColumn(0) && a.GetColumn(1) == b.GetColumn(1) && a.GetColumn(2) == b.GetColumn(2) && a.GetColumn(3) == b.GetColumn(3);
	public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !(a == b);
	public override bool Equals(object o) => o is Matrix4x4 m && GetColumn(0).Equals(m.GetColumn(0)) && GetColumn(1).Equals(m.GetColumn(1)) && GetColumn(2).Equals(m.GetColumn(2)) && GetColumn(3).Equals(m.GetColumn(3));
	public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
	public override string ToString() {
		string s = "";
		for (int r = 0; r < 4; r++) s += string.Format(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
		return s;
	}
}

public static class Mathf {
	public const float Infinity = float.PositiveInfinity;
	public const float Deg2Rad = MathF.PI / 180f, Rad2Deg = 180f / MathF.PI, Epsilon = float.Epsilon;
	public static float Sin(float f) => MathF.Sin(f);
	public static float Pow(float f, float p) => MathF.Pow(f, p);
	public static float Abs(float f) => MathF.Abs(f);
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Ceil(float f) => MathF.Ceiling(f);
	public static float Floor(float f) => MathF.Floor(f);
	public static float Round(float f) => MathF.Round(f);
	public static int FloorToInt(float f) => (int)MathF.Floor(f);
	public static int RoundToInt(float f) => (int)MathF.Round(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Repeat(float t, float length) => t - Floor(t / length) * length;
}

public struct Rect {
	float m_X, m_Y, m_W, m_H;
	public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_W = width; m_H = height; }
	public Rect(Rect r) : this(r.x, r.y, r.width, r.height) {}
	public float x { get => m_X; set => m_X = value; }
	public float y { get => m_Y; set => m_Y = value; }
	public float width { get => m_W; set => m_W = value; }
	public float height { get => m_H; set => m_H = value; }
	public float xMin { get => m_X; set { float r = xMax; m_X = value; m_W = r - m_X; } }
	public float yMin { get => m_Y; set { float b = yMax; m_Y = value; m_H = b - m_Y; } }
	public float xMax { get => m_X + m_W; set => m_W = value - m_X; }
	public float yMax { get => m_Y + m_H; set => m_H = value - m_Y; }
	public Vector2 center { get => new Vector2(m_X + m_W / 2, m_Y + m_H / 2); set { m_X = value.x - m_W / 2; m_Y = value.y - m_H / 2; } }
	public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
	public static bool operator ==(Rect a, Rect b) => a.m_X == b.m_X && a.m_Y == b.m_Y && a.m_W == b.m_W && a.m_H == b.m_H;
	public static bool operator !=(Rect a, Rect b) => !(a == b);
	public override bool Equals(object o) => o is Rect r && this == r;
	public override int GetHashCode() => HashCode.Combine(m_X, m_Y, m_W, m_H);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_W, m_H);
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1) {}
	public static Color red => new Color(1, 0, 0, 1);
	public static Color green => new Color(0, 1, 0, 1);
	public static Color blue => new Color(0, 0, 1, 1);
	public static Color white => new Color(1, 1, 1, 1);
	public static Color black => new Color(0, 0, 0, 1);
	public static Color yellow => new Color(1, 0.921568632f, 0.0156862754f, 1);
	public static Color cyan => new Color(0, 1, 1, 1);
	public static Color magenta => new Color(1, 0, 1, 1);
	public static Color clear => new Color(0, 0, 0, 0);
	public static Color Lerp(Color a, Color b, float t) { t = Mathf.Clamp01(t); return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
	public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
	public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
	public static bool operator ==(Color a, Color b) => (Vector4)a == (Vector4)b;
	public static bool operator !=(Color a, Color b) => !(a == b);
	public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
	public override bool Equals(object o) => o is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
	public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

// Seeded and deterministic, so runs of the player repeat.
public static class Random {
	/// <summary>
	/// Seed 0 gives the same sequence on every run, unlike Unity, which seeds its generator
	/// differently at each start.
	/// </summary>
	static System.Random rng = new System.Random(0);
	/// <summary>
	/// NextDouble stays below 1, so value never reaches 1.0, unlike Unity, where 1.0 can be
	/// returned.
	/// </summary>
	public static float value => (float)rng.NextDouble();
	/// <summary>
	/// For the same reason max itself is never returned, unlike Unity's float Range, which includes
	/// both ends; Range(0, 10) gives at most just under 10.
	/// </summary>
	public static float Range(float min, float max) => min + (max - min) * value;
}
