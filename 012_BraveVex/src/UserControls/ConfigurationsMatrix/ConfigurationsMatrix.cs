/*
 * Holds a header row and data rows of matrix items, and enumerates them as one flat sequence:
 * header first, then each row in order.
 */
using System.Collections;
using System.Collections.Generic;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
	public class ConfigurationsMatrix : IEnumerable<MatrixItem>
	{
		public IList<MatrixItem> Header { get; set; }

		public IList<IList<MatrixItem>> Rows { get; set; }

		#region IEnumerable<MatrixItem> Members

		/// <summary>
		/// Copies the items into a new list on every call, so later changes to Header or Rows don't
		/// affect a running enumeration. Both must be non-null.
		/// </summary>
		public IEnumerator<MatrixItem> GetEnumerator()
		{
			List<MatrixItem> result = new List<MatrixItem>();
			result.AddRange(Header);
			foreach (var rows in Rows)
			{
				result.AddRange(rows);
			}
			return result.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
