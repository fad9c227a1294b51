/*
 * Represents a version of up to four numbers, major to revision, parsed from a string or given
 * directly, with missing parts set to zero. Comparisons walk the parts from most to least
 * significant, each longer overload building on the shorter ones, and the operators delegate to
 * NewerThen, OlderThen and Equals.
 */
using System;

/// <summary>
/// An immutable struct that represents a version number, and includes the
/// possibility of comparison.
/// </summary>
/// <remarks>
/// Example usage:
/// Version myVersion = new Version("2.0,1");
/// if(myVersion.OlderThen(2,1))
///		Debug.Log("This version is older");
/// </remarks>
public struct Version
{
	public readonly int major;
	public readonly int minor;
	public readonly int build;
	public readonly int revision;

	/// <summary>
	/// A part ends at any of these characters, so "2.0,1" and "5.3f1" both give three numbers; an
	/// empty part, as in "2..1", or a non-numeric one makes Int32.Parse throw.
	/// </summary>
	private static char[] separators = { '.', ',', 'f' };

	public Version(string versionString) : this(Array.ConvertAll<string, int>(versionString.Split(separators), (str) => {
		return Int32.Parse(str);
	})) {}
	/// <summary>
	/// Numbers fill major, minor, build and revision in order; absent ones become 0 and any past
	/// the fourth are ignored, so (2, 1) gives 2.1.0.0.
	/// </summary>
	public Version(params int[] version)
	{
		int l = version.Length;

		major = l >= 1 ? version[0] : 0;
		minor = l >= 2 ? version[1] : 0;
		build = l >= 3 ? version[2] : 0;
		revision = l >= 4 ? version[3] : 0;
	}

	public bool NewerThen(int major)
	{
		return this.major > major;
	}

	/// <summary>
	/// Newer when the major is higher, or the majors match and the minor is higher; for 2.3 against
	/// (2, 1) the first test fails and the second holds.
	/// </summary>
	public bool NewerThen(int major, int minor)
	{
		return NewerThen(major) || (Equals(major) && this.minor > minor);
	}

	public bool NewerThen(int major, int minor, int build)
	{
		return NewerThen(major, minor) || (Equals(major, minor) && this.build > build);
	}

	public bool NewerThen(int major, int minor, int build, int revision)
	{
		return NewerThen(major, minor, build) || (Equals(major, minor, build) && this.revision > revision);
	}

	public bool NewerThen(Version v)
	{
		return NewerThen(v.major, v.minor, v.build, v.revision);
	}

	public bool OlderThen(int major)
	{
		return this.major < major;
	}

	public bool OlderThen(int major, int minor)
	{
		return OlderThen(major) || (Equals(major) && this.minor < minor);
	}

	public bool OlderThen(int major, int minor, int build)
	{
		return OlderThen(major, minor) || (Equals(major, minor) && this.build < build);
	}

	public bool OlderThen(int major, int minor, int build, int revision)
	{
		return OlderThen(major, minor, build) || (Equals(major, minor, build) && this.revision < revision);
	}

	public bool OlderThen(Version v)
	{
		return OlderThen(v.major, v.minor, v.build, v.revision);
	}

	/// <summary>
	/// The integer overloads compare only a prefix of the parts, so Equals(2, 1) is true for
	/// 2.1.5.0.
	/// </summary>
	public bool Equals(int major)
	{
		return this.major == major;
	}

	public bool Equals(int major, int minor)
	{
		return Equals(major) && this.minor == minor;
	}

	public bool Equals(int major, int minor, int build)
	{
		return Equals(major, minor) && this.build == build;
	}

	public bool Equals(int major, int minor, int build, int revision)
	{
		return Equals(major, minor, build) && this.revision == revision;
	}

	public bool Equals(Version v)
	{
		return major == v.major && minor == v.minor && build == v.build && revision == v.revision;
	}

	public override bool Equals(object obj)
	{
		return obj is Version && Equals((Version)obj);
	}

	public override int GetHashCode()
	{
		// Parts are XORed, so equal versions share a hash, but reordered parts such as 1.2 and 2.1
		// collide.
		return typeof(Version).GetHashCode() ^ 
			major.GetHashCode() ^ 
			minor.GetHashCode() ^ 
			build.GetHashCode() ^ 
			revision.GetHashCode();
	}

	public override string ToString()
	{
		return "Version (" + major + "." + minor + "." + build + "." + revision +  ")";
	}

	public static bool operator ==(Version a, Version b)
	{
		if (System.Object.ReferenceEquals(a, b))
			return true;
		else if (((object)a == null) || ((object)b == null))
			return false;
		else
			return a.Equals(b);
		}

	public static bool operator !=(Version a, Version b)
	{
		return !(a == b);
	}

	public static bool operator <(Version a, Version b)
	{
		return a.OlderThen(b);
	}

	/// <summary>
	/// Combines the strict test with full four-part equality, so a version is both &lt;= and &gt;=
	/// itself.
	/// </summary>
	public static bool operator <=(Version a, Version b)
	{
		return (a < b || a == b);
	}

	public static bool operator >(Version a, Version b)
	{
		return a.NewerThen(b);
	}
	
	public static bool operator >=(Version a, Version b)
	{
		return (a > b || a == b);
	}
}
