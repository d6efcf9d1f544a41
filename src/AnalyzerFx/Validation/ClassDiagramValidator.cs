/*
 * Returns true as soon as one diagram file contains every class name, compared case-insensitively.
 * An empty file list returns false.
 */
namespace AnalyzerFx.Validation
{
	public static class ClassDiagramValidator
	{
		public static bool OneOfTheDiagramsContainAllClassNames(string[] qualifiedClassNames, string[] classDiagramFilePaths)
		{
			foreach (var diagFilePath in classDiagramFilePaths)
			{
				if (ValidationHelper.FileContainsStrings(diagFilePath, qualifiedClassNames))
					return true;
			}
			return false;
		}
	}
}
