/*
 * Keeps the test cases and their categories, built by reflection from named assemblies in the
 * executable's folder, and a per-case status table kept in Cases.xml under a chosen folder.
 * Initialize must run first. It loads or creates the XML data set, then loads each assembly's case
 * instances with their stored status and collects their category attributes, then restores three
 * chained category preferences. SaveStatus changes only the in-memory table, and Save writes the
 * whole data set to disk. Each category setter saves at once. FilterCategories narrows the
 * categories to those found on loaded case types that carry chosen filters.
 */
namespace UITestingFramework {
  #region Using directives
  using System;
  using System.Collections.Specialized;
  using System.IO;
  using System.Reflection;
  using System.Data;
  using System.Windows.Forms;
  #endregion
  public class CaseModel {
    #region Private constants
    /// <summary>
    /// Combined with _Path by both Initialize and Save.
    /// </summary>
    private const string CasesFileName = "Cases.xml";
    #endregion
    #region Private fields
    /// <summary>
    /// Filled only by Initialize, so it stays null until then.
    /// </summary>
    private CaseCollection _Cases;
    private AttributeCollection _Categories;
    /// <summary>
    /// Holds every Case subclass seen by LoadCategories, IsAncestor ones included. FilterCategories
    /// reads attributes from these types.
    /// </summary>
    private TypeCollection _LoadedTypes;
    /// <summary>
    /// Folder holding Cases.xml. MasterPath is derived from it.
    /// </summary>
    private string _Path;
    private DataSet _DataSet;
    /// <summary>
    /// The CaseStatus table, one row per case type name, with the status stored as a number.
    /// </summary>
    private DataTable _DataTable;
    /// <summary>
    /// The three preferences form a chain: a lower level is meaningful only while the level above
    /// is set, and setting a level clears those below.
    /// </summary>
    private Attribute _CategoryPreference1;
    private Attribute _CategoryPreference2;
    private Attribute _CategoryPreference3;
    #endregion
    #region Private methods
    /// <summary>
    /// Turns an attribute into its display name, e.g. FailedAttribute gives "Failed". Only the
    /// trailing "Attribute" is removed, so TextToAttribute leads back to the type name.
    /// </summary>
    public static string AttributeToText(Attribute aAttribute) {
      string lResult = aAttribute.GetType().Name;
      // A type name without the suffix is returned unchanged.
      if (lResult.EndsWith("Attribute")) {
        lResult = lResult.Substring(0, lResult.Length - "Attribute".Length);
      }
      return lResult;
    }
    
    /// <summary>
    /// Reverses AttributeToText for suffixed names: "Failed" gives "FailedAttribute".
    /// </summary>
    public static string TextToAttribute(string aText) {
      return aText + "Attribute";
    }
    
    /// <summary>
    /// _Cases, _Categories and _DataTable stay null here until Initialize runs.
    /// </summary>
    public CaseModel() {
      _DataSet = new DataSet("CaseModel");
      _LoadedTypes = new TypeCollection();
    }
    
    /// <summary>
    /// Matches on the case's simple type name, not its namespace, so two case classes with the same
    /// name in different namespaces share one row. Before Initialize sets the table, or when no row
    /// matches, the result is null.
    /// </summary>
    private DataRow FindRow(Case aCase) {
      if (_DataTable != null) {
        DataRow[] lRows = _DataTable.Select(@"Name = '" + aCase.GetType().Name + @"'");
        // Duplicate rows for one name raise an exception rather than picking one of them.
        if (lRows.Length > 1) {
          throw new Exception(GetType().FullName + ".ReadStatus(): Multiple statii found for " + aCase.GetType().Name);
        }
        if (lRows.Length == 1) {
          return lRows[0];
        }
        return null;
      }
      return null;
    }
    
    /// <summary>
    /// Scans only the executable's folder for a .dll whose name without extension equals
    /// aCaseAssemblyName exactly, ordinal and case-sensitive. Each Case subclass without IsAncestor
    /// is created through its parameterless constructor. Its status is read before it is added, so
    /// _DataTable must already be prepared, which Initialize ensures.
    /// </summary>
    private void LoadCases(string aCaseAssemblyName) {
      string lDLLPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
      string[] lDLLFullPathNames = Directory.GetFiles(lDLLPath, "*.dll");
      foreach (string lDLLFullPathName in lDLLFullPathNames) {
        string lDLLName = System.IO.Path.GetFileNameWithoutExtension(lDLLFullPathName);
        if (lDLLName == aCaseAssemblyName) {
          Assembly lCaseAssembly = Assembly.LoadFrom(lDLLFullPathName);
          Type[] lCaseTypes = lCaseAssembly.GetTypes();
          foreach (Type lCaseType in lCaseTypes) {
            if (lCaseType.IsSubclassOf(typeof(Case))) {
              bool lIsAncestor = false;
              // With inherit false, only attributes declared on the type itself count. A subclass
              // of an IsAncestor class is therefore instantiated unless it carries the attribute
              // as well.
              Attribute[] lAttributes = Attribute.GetCustomAttributes(lCaseType, false);
              foreach (Attribute lAttribute in lAttributes) {
                if (lAttribute is IsAncestorAttribute) {
                  lIsAncestor = true;
                }
              }
              if (!lIsAncestor) {
                Case lCaseInstance = (Case)System.Activator.CreateInstance(lCaseType);
                lCaseInstance.Status = ReadStatus(lCaseInstance);
                _Cases.Add(lCaseInstance);
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Repeats the same scan. It records every Case subclass in _LoadedTypes and gathers each
    /// distinct attribute other than IsAncestor as a category.
    /// </summary>
    private void LoadCategories(string aCaseAssemblyName) {
      string lDLLPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
      string[] lDLLFullPathNames = Directory.GetFiles(lDLLPath, "*.dll");
      foreach (string lDLLFullPathName in lDLLFullPathNames) {
        string lDLLName = System.IO.Path.GetFileNameWithoutExtension(lDLLFullPathName);
        if (lDLLName == aCaseAssemblyName) {
          Assembly lCaseAssembly = Assembly.LoadFrom(lDLLFullPathName);
          Type[] lCaseTypes = lCaseAssembly.GetTypes();
          foreach (Type lCaseType in lCaseTypes) {
            if (lCaseType.IsSubclassOf(typeof(Case))) {
              _LoadedTypes.Add(lCaseType);
              Attribute[] lAttributes = Attribute.GetCustomAttributes(lCaseType, false);
              foreach (Attribute lAttribute in lAttributes) {
                if (!(lAttribute is IsAncestorAttribute) && !_Categories.Contains(lAttribute)) {
                  _Categories.Add(lAttribute);
                }
              }
            }
          }
        }
      }
      // Sorting happens before the fixed entries are added. When neither is present, Failed goes
      // in at index 0 and then All goes in at index 0, giving All, Failed, then the sorted
      // categories.
      _Categories.Sort();
      Attribute lAllAttribute = new AllAttribute();
      Attribute lFailedAttribute = new FailedAttribute();
      if (!_Categories.Contains(lFailedAttribute)) {
        _Categories.Insert(0, lFailedAttribute);
      }
      if (!_Categories.Contains(lAllAttribute)) {
        _Categories.Insert(0, lAllAttribute);
      }
    }
    #endregion
    #region Public methods
    public void Initialize(StringCollection aCaseAssemblyNames, string aPath) {
      _Path = aPath;
      // Reset, like _LoadedTypes below, because Initialize may run again on the same instance.
      _DataSet.Reset();
      // If Cases.xml is missing, the else branch builds both tables and writes them at once. Save
      // creates the folder when needed.
      string lFullFileName = System.IO.Path.Combine(_Path, CasesFileName);
      // If the path exists.
      if (File.Exists(lFullFileName)) {
        // ReadXml infers the tables from the file. If the file lacks CaseStatus, a new table is
        // added below, but no preference table is added in that branch, so
        // LoadCaseCategoryPreferences then leaves all three preferences null.
        _DataSet.ReadXml(lFullFileName);
        _DataTable = _DataSet.Tables["CaseStatus"];
        // If the data is not present, create a fresh table.
        if (_DataTable == null) {
          _DataTable = new DataTable("CaseStatus");
          _DataTable.Columns.Add("Name", typeof(string));
          _DataTable.Columns.Add("Status", typeof(CaseStatus));
          _DataSet.Tables.Add(_DataTable);
          _DataSet.AcceptChanges();
        }
      } else {
        // If the path cannot be found, create a fresh table.
        _DataTable = new DataTable("CaseStatus");
        _DataTable.Columns.Add("Name", typeof(string));
        _DataTable.Columns.Add("Status", typeof(CaseStatus));
        _DataSet.Tables.Add(_DataTable);
        _DataSet.AcceptChanges();
        // Exactly one row of empty names is created, because the preference code always reads and
        // writes Rows[0].
        DataTable lDataTable = new DataTable("CaseCategoryPreferences");
        lDataTable.Columns.Add("CaseCategory1", typeof(string));
        lDataTable.Columns.Add("CaseCategory2", typeof(string));
        lDataTable.Columns.Add("CaseCategory3", typeof(string));
        DataRow lRow = lDataTable.NewRow();
        lRow["CaseCategory1"] = string.Empty;
        lRow["CaseCategory2"] = string.Empty;
        lRow["CaseCategory3"] = string.Empty;
        lDataTable.Rows.Add(lRow);
        lDataTable.AcceptChanges();
        _DataSet.Tables.Add(lDataTable);
        _DataSet.AcceptChanges();
        Save();
      }
      // The collections are rebuilt on every call. Sorting and preference loading wait until every
      // assembly is read, because preferences are looked up by name in _Categories.
      _Cases = new CaseCollection();
      _Categories = new AttributeCollection();
      _LoadedTypes.Clear();
      foreach (string lCaseAssemblyName in aCaseAssemblyNames) {
        LoadCases(lCaseAssemblyName);
        LoadCategories(lCaseAssemblyName);
      }
      _Cases.Sort();
      LoadCaseCategoryPreferences();
    }
    
    /// <summary>
    /// Updates the row keyed by the case's type name, or adds one, in memory only; nothing reaches
    /// disk until Save runs. It needs Initialize first, because new rows come from _DataTable.
    /// </summary>
    public void SaveStatus(Case aCase) {
      DataRow lRow = FindRow(aCase);
      if (lRow == null) {
        lRow = _DataTable.NewRow();
        _DataTable.Rows.Add(lRow);
      }
      lRow.BeginEdit();
      lRow["Name"] = aCase.GetType().Name;
      lRow["Status"] = (int)aCase.Status;
      lRow.EndEdit();
      lRow.AcceptChanges();
    }
    
    /// <summary>
    /// Writes both tables without a schema. On the next ReadXml, Status may therefore come back as
    /// text, and ReadStatus handles that through Convert.ToInt32.
    /// </summary>
    public void Save() {
      string lFullFileName = System.IO.Path.Combine(_Path, CasesFileName);
      if (!Directory.Exists(_Path)) {
        Directory.CreateDirectory(_Path);
      }
      _DataSet.WriteXml(lFullFileName);
    }
    
    /// <summary>
    /// A case with no stored row reports NoMaster.
    /// </summary>
    public CaseStatus ReadStatus(Case aCase) {
      DataRow lRow = FindRow(aCase);
      if (lRow != null) {
        return (CaseStatus)Convert.ToInt32(lRow["Status"]);
      }
      return CaseStatus.NoMaster;
    }
   
    /// <summary>
    /// The second name is looked up only if the first one resolved, and the third only if the
    /// second did. A stored lower choice is therefore dropped once a higher one no longer matches a
    /// loaded category. If the first does not resolve, it falls back to All, and the other two stay
    /// null.
    /// </summary>
    private void LoadCaseCategoryPreferences() {
      _CategoryPreference1 = null;
      _CategoryPreference2 = null;
      _CategoryPreference3 = null;
      DataTable lDataTable = _DataSet.Tables["CaseCategoryPreferences"];
      if (lDataTable != null) {
        DataRow lRow = lDataTable.Rows[0];
        _CategoryPreference1 = _Categories[lRow["CaseCategory1"].ToString()];
        if (_CategoryPreference1 != null) {
          _CategoryPreference2 = _Categories[lRow["CaseCategory2"].ToString()];
        }
        if (_CategoryPreference2 != null) {
          _CategoryPreference3 = _Categories[lRow["CaseCategory3"].ToString()];
        }
        if (_CategoryPreference1 == null) {
          _CategoryPreference1 = _Categories[typeof(AllAttribute).Name];
        }
      }
    }
    
    /// <summary>
    /// Stores each preference by its attribute type name, such as FailedAttribute, or an empty
    /// string for null. It then calls Save, which writes the whole data set, so every category
    /// setter also flushes pending case statuses to disk.
    /// </summary>
    private void SaveCaseCategoryPreferences() {
      DataTable lDataTable = _DataSet.Tables["CaseCategoryPreferences"];
      DataRow lRow = lDataTable.Rows[0];
      lRow.BeginEdit();
      lRow["CaseCategory1"] = string.Empty;
      lRow["CaseCategory2"] = string.Empty;
      lRow["CaseCategory3"] = string.Empty;
      if (_CategoryPreference1 != null) {
        lRow["CaseCategory1"] = _CategoryPreference1.GetType().Name;
      }
      if (_CategoryPreference2 != null) {
        lRow["CaseCategory2"] = _CategoryPreference2.GetType().Name;
      }
      if (_CategoryPreference3 != null) {
        lRow["CaseCategory3"] = _CategoryPreference3.GetType().Name;
      }
      lRow.EndEdit();
      lDataTable.AcceptChanges();
      Save();
    }
    
    /// <summary>
    /// For each loaded type that carries aFilter, adds all of that type's own attributes without
    /// duplicates. The result includes aFilter itself and any IsAncestor marker, and is sorted.
    /// </summary>
    public AttributeCollection FilterCategories(Attribute aFilter) {
      AttributeCollection result = new AttributeCollection();
      foreach (Type lType in _LoadedTypes) {
        Attribute[] lAttributes = Attribute.GetCustomAttributes(lType, false);
        AttributeCollection lAttributeCollection = new AttributeCollection();
        foreach (Attribute lAttribute in lAttributes) {
          lAttributeCollection.Add(lAttribute);
        }
        if (lAttributeCollection.Contains(aFilter)) {
          foreach (Attribute lAttribute in lAttributes) {
            if (!result.Contains(lAttribute)) {
              result.Add(lAttribute);
            }
          }
        }
      }
      result.Sort();
      return result;
    }
    
    /// <summary>
    /// Works like the one-filter version, but a type must carry both filters. A null aFilter2
    /// returns null rather than an empty collection.
    /// </summary>
    public AttributeCollection FilterCategories(Attribute aFilter1, Attribute aFilter2) {
      if (aFilter2 == null) {
        return null;
      }
      AttributeCollection result = new AttributeCollection();
      foreach (Type lType in _LoadedTypes) {
        Attribute[] lAttributes = Attribute.GetCustomAttributes(lType, false);
        AttributeCollection lAttributeCollection = new AttributeCollection();
        foreach (Attribute lAttribute in lAttributes) {
          lAttributeCollection.Add(lAttribute);
        }
        if (lAttributeCollection.Contains(aFilter1) && lAttributeCollection.Contains(aFilter2)) {
          foreach (Attribute lAttribute in lAttributes) {
            if (!result.Contains(lAttribute)) {
              result.Add(lAttribute);
            }
          }
        }
      }
      result.Sort();
      return result;
    }
    #endregion
    #region CaseCategories
    /// <summary>
    /// Setting a level clears the levels below it and saves at once, keeping the chain that
    /// LoadCaseCategoryPreferences expects.
    /// </summary>
    public Attribute Category1 {
      get {
        return _CategoryPreference1;
      }
      set {
        _CategoryPreference1 = value;
        _CategoryPreference2 = null;
        _CategoryPreference3 = null;
        SaveCaseCategoryPreferences();
      }
    }
    public Attribute Category2 {
      get {
        return _CategoryPreference2;
      }
      set {
        _CategoryPreference2 = value;
        _CategoryPreference3 = null;
        SaveCaseCategoryPreferences();
      }
    }
    public Attribute Category3 {
      get {
        return _CategoryPreference3;
      }
      set {
        _CategoryPreference3 = value;
        SaveCaseCategoryPreferences();
      }
    }
    #endregion
    #region Public Properties
    public AttributeCollection CaseCategories {
      get {
        return _Categories;
      }
    }
    
    public CaseCollection Cases {
      get {
        return _Cases;
      }
    }
    
    public string Path {
      get {
        return _Path;
      }
    }
    
    /// <summary>
    /// Only combines the path; nothing here creates the folder.
    /// </summary>
    public string MasterPath {
      get {
        return System.IO.Path.Combine(_Path, "Masters");
      }
    }
    #endregion
  }
}
