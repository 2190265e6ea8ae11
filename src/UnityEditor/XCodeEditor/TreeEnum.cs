namespace UnityEditor.XCodeEditor
{
	/// <summary>
	///
	/// Xcode group types
	///
	/// </summary>
	public enum TreeEnum {
		/// <summary>
		/// Values count from zero in this order; reordering changes any stored number.
		/// </summary>
		ABSOLUTE,
		GROUP,
		BUILT_PRODUCTS_DIR,
		DEVELOPER_DIR,
		SDKROOT,
		SOURCE_ROOT
	}
}
