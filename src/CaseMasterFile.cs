/*
 * Stores a case's state in a file named after the case with the ".master" extension, inside the
 * given directory. ReadState reads only the binary file. WriteState also writes a plain-text copy
 * beside it, which nothing here reads back.
 */
using System.IO;

namespace UITestingFramework {
	public class CaseMasterFile {
		private const string _Extension = ".master";

		private string _Path;
		private string _CaseName;

		public CaseMasterFile(string aCaseName, string aPath) {
			_CaseName = aCaseName;
			_Path = aPath;
		}

		public CaseState ReadState() {
			return (CaseState)ObjectPersistence.Read(FileName, PersistenceFormat.Binary);
		}

		public void WriteState(CaseState aState) {
			if (!Directory.Exists(Path)) {
				// The directory is created if missing, so the first master for a new path does not
				// fail.
				Directory.CreateDirectory(_Path);
			}
			ObjectPersistence.Write(aState, FileName, PersistenceFormat.Binary);
			ObjectPersistence.Write(aState, FileName + ".txt", PersistenceFormat.PlainText);
		}

		public string FileName {
			// For example, path "masters" and case "Foo" give "masters\Foo.master", with the text
			// copy at "masters\Foo.master.txt".
			get { return System.IO.Path.Combine(_Path, _CaseName + _Extension); }
		}

		public string Path {
			get { return _Path; }
		}

		public string CaseName {
			get { return _CaseName; }
		}
	}
}
