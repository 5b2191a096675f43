using System;

namespace Syromex.Library
{
	/// <include path='Docs/doc[@for="VersionHelper"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public static class VersionHelper
	{
		/// <include path='Docs/doc[@for="VersionHelper.NormalizeVersionNumber(Version)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static Version NormalizeVersionNumber(this Version version) {
			if (version.Major >= 0 && version.Minor >= 0 && version.Revision >= 0 && version.Build >= 0) {
				return version;
			}
			int major = Math.Max(0, version.Major);
			int minor = Math.Max(0, version.Minor);
			int revision = Math.Max(0, version.Revision);
			int build = Math.Max(0, version.Build);
			return new Version(major, minor, build, revision);
		}
		
		/// <include path='Docs/doc[@for="VersionHelper.ToString(Version, Int32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static string ToString(this Version version, int fieldCount) {
			return NormalizeVersionNumber(version).ToString(fieldCount);
		}
	}
}
