using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// Compares the path ids
	/// </summary>
	public class ResourceIdComparer : IEqualityComparer<string>
	{
		/// <summary>
		/// A single shared instance; the private constructor blocks other instances.
		/// </summary>
		private static ResourceIdComparer comparer;

		/// <summary>
		/// Initializes the <see cref="ResourceIdComparer"/> class.
		/// </summary>
		static ResourceIdComparer()
		{
			comparer = new ResourceIdComparer();
		}

		private ResourceIdComparer()
		{
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static ResourceIdComparer Instance
		{
			get { return comparer; }
		}

		#region IEqualityComparer<string> Member

		/// <summary>
		/// Determines whether the specified resource IDs are the same
		/// </summary>
		/// <param name="firstResourceId">one resource ID to compare.</param>
		/// <param name="secondResourceId">the other resource IDto compare.</param>
		/// <returns>
		///   <code>true</code> if both resource IDs are the same. Otherwise <code>false</code>.
		/// </returns>
		public bool Equals([CanBeNull]string firstResourceId, [CanBeNull]string secondResourceId)
		{
			// Null or empty IDs never equal anything, including each other.
			if (string.IsNullOrEmpty(firstResourceId) || string.IsNullOrEmpty(secondResourceId))
				return false;

			// Short cut, avoid ToUpperInvariant
			if (firstResourceId.Length != secondResourceId.Length)
				return false;

			// Case and slash direction are ignored: "/a\B" equals "/A/b".
			return GetFormatedResourceId(firstResourceId).Equals(GetFormatedResourceId(secondResourceId));
		}

		/// <summary>
		/// Combines the resource repository path with the resource ID.
		/// The resource ID will be formatted to be backslash delimited instead of the MapGuide slash delimited format.
		/// </summary>
		/// <remarks>
		/// Only use this function if you actually need to retrieve the normalized form of the repository resource ID.
		/// Otherwise, you can just use ResourceIdComparer.Equals() that do this in a highly expensive way.
		/// </remarks>
		/// <param name="path">A path in the form of &quot;/Config/display.txt&quot;</param>
		/// <param name="repositoryPath">The base path for the repository with which to prefix this resource ID</param>
		/// <param name="delimiter">/ or \</param>
		/// <returns>A qualified path that can be opened with File.Open()</returns>
		private string GetNormalResourceId([NotNull] string path, [NotNull] string repositoryPath, [NotNull]string delimiter)
		{
			// Example: path "/Config/display.txt", repositoryPath "R" and delimiter "/" give
			// "R/Config/display.txt". The leading delimiter is dropped so Path.Combine does not
			// treat the path as rooted and discard the repository path.
			return Path.Combine(repositoryPath, path.Substring(1).Replace(delimiter, Path.DirectorySeparatorChar.ToString())).Replace(Path.DirectorySeparatorChar.ToString(), delimiter);
		}

		/// <summary>
		/// Determines whether the roots of the specified repository ID paths are the same
		/// </summary>
		/// <param name="path1">first repository id path to compare.</param>
		/// <param name="path2">second repository id to compare</param>
		/// <param name="delimeter">The path delimiter (/ or \)</param>
		/// <returns>
		///   <code>true</code> if the root paths in both repository IDs are the same. Otherwise <code>false</code>.
		/// </returns>
		[Obsolete("Please use the method with repository path instead.", true)]
		public bool ValidAndEqualRootPaths([CanBeNull] string path1, [CanBeNull] string path2, [NotNull] string delimeter)
		{
			// An empty repository path means rooted IDs are only stripped of their leading
			// delimiter.
			return ValidAndEqualRootPaths(path1, path2, string.Empty, delimeter);
		}

		/// <summary>
		/// Determines whether the roots of the specified repository ID paths are the same
		/// </summary>
		/// <param name="path1">first repository id path to compare.</param>
		/// <param name="path2">second repository id to compare</param>
		/// <param name="repositoryPath">The path of the root of the repository</param>
		/// <param name="delimeter">The path delimiter (/ or \)</param>
		/// <returns>
		///   <code>true</code> if the root paths in both repository IDs are the same. Otherwise <code>false</code>.
		/// </returns>
		public bool ValidAndEqualRootPaths([CanBeNull] string path1, [CanBeNull] string path2, [NotNull]string repositoryPath, [NotNull] string delimeter)
		{
			if (string.IsNullOrEmpty(delimeter))
				throw new ArgumentException("Path delimiter may not be null or empty");

			if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
				return false;

			// Rooted IDs are resolved against the repository first so they can be compared with
			// IDs already joined to it.
			if (path1.StartsWith(delimeter))
				path1 = GetNormalResourceId(path1, repositoryPath, delimeter);
			if (path2.StartsWith(delimeter))
				path2 = GetNormalResourceId(path2, repositoryPath, delimeter);

			int lastIndex1 = path1.LastIndexOf(delimeter);
			int lastIndex2 = path2.LastIndexOf(delimeter);
			// Paths without a delimiter have no root and return false.
			if ((lastIndex1 < 0) || (lastIndex1 >= path1.Length) || (lastIndex2 < 0) || (lastIndex2 >= path2.Length))
				return false;

			// The root keeps its trailing delimiter: "R/Config/display.txt" gives "R/Config/". The
			// comparison is case-sensitive, unlike Equals.
			string rootName1 = path1.Substring(0, lastIndex1 + 1);
			string rootName2 = path2.Substring(0, lastIndex2 + 1);

			return (string.Equals(rootName1, rootName2, StringComparison.InvariantCulture));
		}

		/// <summary>
		/// Returns a hashcode of the passed resource ID
		/// </summary>
		/// <param name="resourceId">The resource ID</param>
		/// <returns>The hash code</returns>
		public int GetHashCode([NotNull] string resourceId)
		{
			if (resourceId == null)
				throw new ArgumentNullException("resourceId");

			// Hashes the same normalized form that Equals compares, so IDs that are equal also
			// hash equal.
			return GetFormatedResourceId(resourceId).GetHashCode();
		}

		private string GetFormatedResourceId([NotNull] string resourceId)
		{
			return resourceId.Replace(@"\", "/").ToUpperInvariant();
		}

		#region Object overrides
		/// <summary>
		/// Determines whether the specified object is equal to this comparer.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns><code>true</code> if the object is equal to this comparer. Otherwise <code>false</code>.</returns>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Returns the hash code of this comparer.
		/// </summary>
		/// <returns>The hash code</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#endregion

	}
}
