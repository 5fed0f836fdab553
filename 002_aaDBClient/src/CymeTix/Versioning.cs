namespace CymeTix
{
    /// <summary>
    /// Build identification as compile-time constants. Being const, each value is copied into every
    /// assembly that reads it, so those assemblies must be rebuilt to pick up a change. The private
    /// constructor keeps the class from being created.
    /// </summary>
    internal sealed class Versioning
    {
        /// <summary>
        ///		Company name as a string constant.
        /// </summary>
		public const string Company = "Example Systems, Inc.";

        /// <summary>
        ///		Product name as a string constant.
        /// </summary>
		public const string Product = "";

        /// <summary>
        ///		Copyright notice as a string constant.
        /// </summary>
		public const string Copyright = "(c) 2007 Example Systems, Inc.";

        /// <summary>
        /// 	Trademark(s) as a string constant.
        /// </summary>
		public const string Trademark = "Exampleware and ArchestrA are trademarks of Example Systems, Inc.";

        /// <summary>
        ///		Build configuration as a string constant.
        /// </summary>
		public const string Configuration = "Release"; // Release/Debug

		/// <summary>
		///		BuildNumber/RevisionNumber.
		/// </summary>
		public const string BuildNumber = "0125";

		/// <summary>
		///		BuildMaintenanceNumber.
		/// </summary>
		public const string BuildMaintenanceNumber = "0";

		/// <summary>
		///		Prevents instantiation of the Versioning class.
		/// </summary>
        private Versioning()
        {
        }
    }
}
