/*
 * Holds one record as a SortedList of column values keyed by lowercase name, filled from an
 * ADO.NET DataRow through ParseRow or field by field through SetItem. Two parallel ArrayLists,
 * column names and values, track the same fields by index, and the ColumnNames and ItemsList
 * setters rebuild the sorted list from them. Typed getters read values back through GetItem and
 * convert them, falling back to zero, the current time or a caller default instead of throwing.
 * The statement builders walk the sorted list in key order and emit INSERT, SELECT, UPDATE and
 * DELETE text with the values written inline as quoted literals.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

namespace Common
{
  public class DataItem
  {
    #region Data member
    /// <summary>
    /// Row given to ParseRow; while it is null, the DataRow property builds a detached row from the
    /// items instead.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    protected DataRow mData = null;
    /// <summary>
    /// Column whose value ToString returns; an empty string means the default object text is used.
    /// </summary>
    protected string mToStringField = "";
    /// <summary>
    /// Keys stay sorted, so Keys, Values, GetEnum and every statement builder see the fields in the
    /// same key order.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    protected SortedList mItems = new SortedList();
    /// <summary>
    /// Parallel to mColumnNames: the value at index i belongs to the name at index i.
    /// </summary>
    protected ArrayList mItemsList = new ArrayList();
    /// <summary>
    /// SetItem adds names in lowercase, but lists assigned through the ColumnNames setter keep the
    /// caller's casing.
    /// </summary>
    protected ArrayList mColumnNames= new ArrayList(); // case sensitive
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    protected IDictionaryEnumerator mEnum = null;
    #endregion

    #region Constructor/Destructor
    public DataItem()
    {
    }

    /// <summary>
    /// Clone and the ArrayList copies are shallow, so the values themselves are shared. mData is
    /// not copied, so the copy's DataRow property always builds a fresh row from the items.
    /// </summary>
    public DataItem(DataItem aCopy)
    {
      mToStringField = aCopy.mToStringField;
      mItems = (SortedList)aCopy.mItems.Clone();
      mColumnNames = new ArrayList(aCopy.mColumnNames);
      mItemsList = new ArrayList(aCopy.mItemsList);
    }

    public DataItem(string aToStringField)
    {
      mToStringField = aToStringField;
    }

    /// <summary>
    /// With no source row, a new DataTable and row are built on every read. Column names are
    /// uppercased, so "id" and "ID" collapse into one column "ID", and empty names are skipped.
    /// Values are looked up under the original casing.
    /// </summary>
    public DataRow DataRow
    {
      get
      {
        if (mData != null)
          return mData;
        else
        { //Build a data row from items 
          DataTable lTable = new DataTable();
          string lColName = "";
          foreach (string lColumn in mColumnNames)
          {
            lColName = lColumn.ToUpper();
            if (!lTable.Columns.Contains(lColName)
              && lColumn.Length > 0)
              lTable.Columns.Add(lColName);
          }

          DataRow lResult = lTable.NewRow();
          foreach (string lColumn in mColumnNames)
          {
            lColName = lColumn.ToUpper();
            if (mItems.ContainsKey(lColumn)
              && lColumn.Length > 0)
              lResult[lColName] = mItems[lColumn];
          }
          return lResult;
        }
      }
    }

    /// <summary>
    /// The caller's list is stored by reference, not copied, so later changes to it show through
    /// this property.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public System.Collections.ArrayList ColumnNames
    {
      set
      {
        mColumnNames = value;
        // Rebuilds only when both lists are non-empty and of equal length. Setting three names and
        // then three values therefore rebuilds on the second set; a mismatch leaves mItems as it
        // was.
        buildSortedFromArrayLists();
      }
      get
      {
        return mColumnNames;
      }
    }

    /// <summary>
    /// Same rule as ColumnNames: the list is kept by reference, and the sorted list is rebuilt only
    /// when the lengths match.
    /// </summary>
    public System.Collections.ArrayList ItemsList
    {
      set
      {
        mItemsList = value;
        buildSortedFromArrayLists();
      }
      get
      {
        return mItemsList;
      }
    }

    /// <summary>
    /// A new array in sorted key order; index i lines up with index i of Values.
    /// </summary>
    public object[] Keys
    {
      get
      {
        ArrayList lKeys = new ArrayList();
        System.Collections.IEnumerator lEnum = mItems.Keys.GetEnumerator();
        while (lEnum.MoveNext())
          lKeys.Add(lEnum.Current);

        return lKeys.ToArray();
      }
    }

    public object[] Values
    {
      get
      {
        ArrayList lVals = new ArrayList();
        System.Collections.IEnumerator lEnum = mItems.Values.GetEnumerator();
        while (lEnum.MoveNext())
          lVals.Add(lEnum.Current);

        return lVals.ToArray();
      }
    }

    /// <summary>
    /// Keys keep the casing given in mColumnNames, and GetItem lowercases its argument, so only
    /// lowercase names can be read back. A duplicate or null name makes SortedList.Add throw, and
    /// that exception is not caught here.
    /// </summary>
    private void buildSortedFromArrayLists()
    {
      if (mItemsList.Count > 0 && (mColumnNames.Count == mItemsList.Count))
      {
        mItems = new SortedList();
        for (int i = 0; i < mItemsList.Count; i++)
        {
          mItems.Add(mColumnNames[i], mItemsList[i]);
        }
      }
    }
    /// <summary>
    /// Same as ParseRow, with mToStringField left empty so ToString falls back to the type name.
    /// </summary>
    public DataItem(DataRow aRow)
    {
      ParseRow(aRow);
    }

    public DataItem(DataRow aRow, string aToStringField)
    {
      mToStringField = aToStringField;
      ParseRow(aRow);
    }

    /// <summary>
    /// Counts the entries in the sorted list, so DBNull columns skipped by ParseRow are not
    /// counted.
    /// </summary>
    public int FieldCount
    {
      get
      {
        return mItems.Count;
      }
    }

    public bool HasField(string aFieldName)
    {
      // The name is lowercased before the lookup, to match the keys SetItem and ParseRow store.
      return mItems.ContainsKey(aFieldName.ToLower());
    }

    public bool HasFieldValueString(string aFieldName, string aValue)
    {
      bool lResult = false;
      if (HasField(aFieldName))
      {
        // Goes through GetItemString, so a DateTime is compared as its short date text in the
        // current culture.
        string lTempString = GetItemString(aFieldName);
        // Both sides are lowercased, making the comparison case-insensitive; for example "Yes"
        // matches "YES".
        if (lTempString.ToLower() == aValue.ToLower())
          lResult = true;
      }

      return lResult;
    }

    /// <summary>
    /// Only the sorted list and the source row's table change; mColumnNames and mItemsList keep the
    /// entry.
    /// </summary>
    public void RemoveField(string aFieldName)
    {
      if (mItems.ContainsKey(aFieldName.ToLower()))
        mItems.Remove(aFieldName.ToLower());
      try
      {
        if (mData != null
          && mData.Table.Columns.Contains(aFieldName))
        {
          // The column is removed from the shared DataTable, so every row of that table loses it.
          // DataColumnCollection.Contains ignores case, so the caller's casing does not matter
          // here. Any exception from the removal is swallowed.
          mData.Table.Columns.Remove(aFieldName);
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Keeps a reference to aRow and replaces mItems, but does not clear mColumnNames or
    /// mItemsList. Names from earlier rows therefore stay in those lists, and repeated names get
    /// their value updated in place. A null row clears mData and leaves the items untouched.
    /// </summary>
    public void ParseRow(DataRow aRow)
    {
      try
      {
        mData = aRow;
        if (aRow != null)
        {
          mItems = new SortedList();
          foreach (DataColumn lCol in aRow.Table.Columns)
          {
            // DBNull columns are left out entirely, so GetItem returns null for them rather than
            // DBNull.
            if (aRow[lCol.ColumnName] != DBNull.Value)
            {
              // Writing back is turned off because the values come from this same row.
              SetItem(lCol.ColumnName.ToLower(), aRow[lCol.ColumnName], false);
            }
          }
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// The public form also writes the value through the DataRow property.
    /// </summary>
    public virtual void SetItem(string aColName, object aValue)
    {
      SetItem(aColName, aValue, true);
    }

    private void SetItem(string aColName, object aValue, bool aUpdateRow)
    {
      // Names are lowercased, so "Name" and "NAME" write to the same field.
      string lColName = aColName.ToLower();
      try
      {
        if (!mItems.ContainsKey(lColName))
          mItems.Add(lColName, aValue);
        else
          mItems[lColName] = aValue;

        // A new name is appended to both parallel lists, which keeps their indexes aligned.
        if (!mColumnNames.Contains(lColName))
        {
          mColumnNames.Add(lColName);
          mItemsList.Add(aValue);
          if (aUpdateRow)
          {
            // The column is created with the type of the first value written to it. A null value
            // throws at GetType; the catch swallows that after mItems has already been updated.
            if (!DataRow.Table.Columns.Contains(aColName))
              DataRow.Table.Columns.Add(aColName, aValue.GetType());
            DataRow[aColName] = aValue;
          }
        }
        else
        {
          int lIndex = mColumnNames.IndexOf(lColName);
          // The index check covers lists assigned through the setters, where mItemsList can be
          // shorter than mColumnNames.
          if (lIndex <= mItemsList.Count - 1)
          {
            mItemsList[lIndex] = aValue;
          }
          if (aUpdateRow)
          {
            if (!DataRow.Table.Columns.Contains(aColName))
              DataRow.Table.Columns.Add(aColName, aValue.GetType());
            DataRow[aColName] = aValue;
          }
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Appends to an existing value as text joined by ", ": an existing "a" followed by "b" becomes
    /// "a, b", and 5 followed by 6 becomes the string "5, 6". A new name is stored unchanged. The
    /// DataRow is never touched here.
    /// </summary>
    public virtual void SetItemAppend(string aColName, object aValue)
    {
      string lColName = aColName.ToLower();
      try
      {
        if (!mItems.ContainsKey(lColName))
          mItems.Add(lColName, aValue);
        else
          mItems[lColName] = mItems[lColName] + ", " + aValue;

        if (!mColumnNames.Contains(lColName))
        {
          mColumnNames.Add(lColName);
          mItemsList.Add(aValue);
        }
        else
          mItemsList[mColumnNames.IndexOf(lColName)] = mItemsList[mColumnNames.IndexOf(lColName)] + ", " + aValue;
      }
      catch (Exception) { }
    }
    #endregion

    #region Get
    /// <summary>
    /// Returns null both for a missing field and for a field stored as null; the name is lowercased
    /// first.
    /// </summary>
    public object GetItem(string aColName)
    {
      object lResult = null;
      string lItem = aColName.ToLower();

      if (mItems != null
        && mItems.ContainsKey(lItem))
        lResult = mItems[lItem];

      return lResult;
    }

    /// <summary>
    /// Strings are returned as they are, DateTime as its short date in the current culture, and
    /// everything else through Convert.ToString. A missing field gives "".
    /// </summary>
    public string GetItemString(string aColName)
    {
      String lResult = "";
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is string)
        lResult = (string)lItem;
      else if (lItem!=null)
      {
        try
        {
          if (lItem is DateTime)
            lResult = ((DateTime)lItem).ToShortDateString();
          else
            lResult = Convert.ToString(lItem);
        }
        catch (Exception) { lResult = ""; }
      }

      return lResult;
    }
    /// <summary>
    /// The default also replaces a stored value that is an empty string.
    /// </summary>
    public string GetItemString(string aColName, string aDefault)
    {
      string lResult = GetItemString(aColName);
      if (lResult.Length == 0)
        lResult = aDefault;

      return lResult;
    }

    /// <summary>
    /// Only decimal, double and int are converted directly; strings are parsed in the current
    /// culture and give 0 on failure. Any other type, such as long or bool, gives 0.
    /// </summary>
    public decimal GetItemDecimal(string aColName)
    {
      decimal lResult = 0;
      object lItem = GetItem(aColName);

      if (lItem != null
        && (lItem is decimal || lItem is double || lItem is int))
        lResult = Convert.ToDecimal(lItem);
      else if (lItem != null
        && lItem is string)
      {
        try
        {
          lResult = Convert.ToDecimal((string)lItem);
        }
        catch (Exception) { lResult = 0; }
      }

      return lResult;
    }
    /// <summary>
    /// Unlike the one-argument overload, a missing field, an unsupported type or an unparsable
    /// string all give aDefault.
    /// </summary>
    public decimal GetItemDecimal(string aColName, decimal aDefault)
    {
      decimal lResult = 0;
      object lItem = GetItem(aColName);

      if (lItem != null
        && (lItem is decimal || lItem is double || lItem is int))
        lResult = Convert.ToDecimal(lItem);
      else if (lItem != null
        && lItem is string)
      {
        try
        {
          lResult = Convert.ToDecimal((string)lItem);
        }
        catch (Exception) { lResult = aDefault; }
      }
      else
        lResult = aDefault;

      return lResult;
    }

    /// <summary>
    /// Returns the current datetime if the item is not a datetime
    /// </summary>
    public DateTime GetItemDate(string aColName)
    {
      // DateTime.Now is read on every call, so two calls for a missing field return different
      // values.
      DateTime lResult = DateTime.Now;
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is DateTime)
        lResult = (DateTime)lItem;

      return lResult;
    }
    public DateTime GetItemDate(string aColName, DateTime aDefault)
    {
      DateTime lResult = aDefault;
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is DateTime)
        lResult = (DateTime)lItem;

      return lResult;
    }

    /// <summary>
    /// Returns an empty string if the item is neither a datetime nor a string
    /// </summary>
    public string GetItemDateString(string aColName)
    {
      string lResult = "";
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is DateTime)
        lResult = ((DateTime)lItem).ToShortDateString();
      else if (lItem != null
        && lItem is string)
        lResult = (string)lItem;

      return lResult;
    }
    /// <summary>
    /// Unlike the one-argument overload, a string value is not passed through; anything that is not
    /// a DateTime gives aDefault.
    /// </summary>
    public string GetItemDateString(string aColName, string aDefault)
    {
      string lResult = aDefault;
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is DateTime)
        lResult = ((DateTime)lItem).ToShortDateString();

      return lResult;
    }

    /// <summary>
    /// Short date plus short time in the current culture, or "" when the value is not a DateTime.
    /// </summary>
    public string GetItemDateTimeString(string aColName)
    {
      string lResult = "";
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is DateTime)
        lResult = ((DateTime)lItem).ToShortDateString() + " " + ((DateTime)lItem).ToShortTimeString();

      return lResult;
    }
    public string GetItemDateTimeString(string aColName, string aDefault)
    {
      string lResult = aDefault;
      object lItem = GetItem(aColName);

      if (lItem != null
        && lItem is DateTime)
        lResult = ((DateTime)lItem).ToShortDateString() + " " + ((DateTime)lItem).ToShortTimeString();

      return lResult;
    }

    public int GetItemInt(string aColName)
    {
      int lResult = 0;
      object lItem = GetItem(aColName);

      if (lItem != null)
      {
        try
        {
          // Convert.ToInt32 rounds a double to the nearest even number, so 2.5 becomes 2 and 3.5
          // becomes 4. Strings are parsed, and any failure gives 0.
          lResult = Convert.ToInt32(lItem);
        }
        catch (Exception) { lResult = 0; }
      }

      return lResult;
    }

    public long GetItemLong(string aColName)
    {
      long lResult = 0;
      object lItem = GetItem(aColName);

      if (lItem != null)
      {
        try
        {
          lResult = Convert.ToInt64(lItem);
        }
        catch (Exception) { lResult = 0; }
      }

      return lResult;
    }

    public uint GetItemUInt(string aColName)
    {
      uint lResult = 0;
      object lItem = GetItem(aColName);

      if (lItem != null)
      {
        try
        {
          // A negative or overlarge value throws OverflowException inside the try and yields 0.
          lResult = Convert.ToUInt32(lItem);
        }
        catch (Exception) { lResult = 0; }
      }

      return lResult;
    }

    public bool GetItemBool(string aColName, bool aDefault)
    {
      bool lResult = aDefault;
      object lItem = GetItem(aColName);

      if (lItem != null)
      {
        try
        {
          // Numbers give true when nonzero, and strings must read "True" or "False" in any case.
          // Text like "1" throws and leaves aDefault.
          lResult = Convert.ToBoolean(lItem);
        }
        catch (Exception) { }
      }

      return lResult;
    }

    public bool GetItemBool(string aColName)
    {
      bool lResult = false;
      object lItem = GetItem(aColName);

      if (lItem != null)
      {
        try
        {
          lResult = Convert.ToBoolean(lItem);
        }
        catch (Exception) { }
      }

      return lResult;
    }

    public int GetItemInt(string aColName, int aDefault)
    {
      int lResult = aDefault;
      object lItem = GetItem(aColName);

      if (lItem != null)
      {
        try
        {
          lResult = Convert.ToInt32(lItem);
        }
        catch (Exception) { }
      }

      return lResult;
    }

    /// <summary>
    /// The enumerator is live over mItems, so changing a field while walking it makes the next
    /// MoveNext throw.
    /// </summary>
    public IDictionaryEnumerator GetEnum()
    {
      return mItems.GetEnumerator();
    }

    public string GetInsertStatement(string aTable)
    {
      // An empty key column name leaves every field in the statement.
      return GetInsertStatement(aTable, "");
    }

    /// <summary>
    /// The sorted list is walked twice in the same order, once for column names and once for
    /// values, so the two lists line up. Both passes skip null values and the key column; the key
    /// is compared in lowercase to match the stored keys. With no fields at all, the result is "".
    /// For items id=7 and name="O'Neil" with key "id", the result is INSERT INTO T (name) VALUES
    /// ('O''Neil').
    /// </summary>
    public string GetInsertStatement(string aTable, string aKeyColumn)
    {
      StringBuilder lResult = new StringBuilder();
      StringBuilder lCols = new StringBuilder();
      StringBuilder lItems = new StringBuilder();

      IDictionaryEnumerator lEnum = GetEnum();
      while (lEnum.MoveNext())
      {
        if (lResult.Length == 0)
          lResult = new StringBuilder().Append("INSERT INTO " + aTable + " (");
        if ((string)lEnum.Key != aKeyColumn.ToLower() && lEnum.Value != null)
        {
          if (lCols.Length > 0)
            lCols.Append(", ");
          lCols.Append((string)lEnum.Key);
        }
      }
      if (lResult.Length > 0)
        lResult.AppendFormat("{0}) VALUES (", lCols.ToString());

      lEnum = GetEnum();
      while (lEnum.MoveNext())
      {
        if (lEnum.Value == null) continue;

        if ((string)lEnum.Key != aKeyColumn.ToLower())
        {
          if (lItems.Length > 0)
            lItems.Append(", ");
          Type lType = lEnum.Value.GetType();
          // Strings have each apostrophe doubled. DateTime becomes short date plus short time in
          // the current culture. Other values are quoted with a leading space, so 7 becomes "
          // '7'".
          if (lType == typeof(string))
          {
            lItems.Append("'");
            lItems.Append(((string)lEnum.Value).Replace("'", "''"));
            lItems.Append("'");
          }
          else if (lType == typeof(DateTime))
          {
            lItems.Append("'");
            lItems.Append("" + ((DateTime)lEnum.Value).ToShortDateString() + " " + ((DateTime)lEnum.Value).ToShortTimeString() + "");
            lItems.Append("'");
          }
          else
            lItems.Append(" '" + lEnum.Value + "'");
        }
      }

      if (lResult.Length > 0)
        lResult.AppendFormat("{0})", lItems.ToString());

      return lResult.ToString();
    }

    /// <summary>
    /// Every non-null field becomes an equality joined by AND, using the same literal rules as the
    /// insert builder.
    /// </summary>
    public string GetSelectStatement(string aTable)
    {
      string lResult = "";
      IDictionaryEnumerator lEnum = GetEnum();
      bool lAddAnd = false;

      lResult = "SELECT * FROM " + aTable + " WHERE";
      while (lEnum.MoveNext())
      {
        if (lEnum.Value == null) continue;

        if (lAddAnd)
          lResult = lResult + " AND";
        lAddAnd = true;
        lResult = lResult + " " + (string)lEnum.Key + " =";
        Type lType = lEnum.Value.GetType();
        if (lType == typeof(string))
        {
          lResult = lResult + " '";
          lResult = lResult + ((string)lEnum.Value).Replace("'", "''");
          lResult = lResult + "'";
        }
        else if (lType == typeof(DateTime))
        {
          lResult = lResult + " '";
          lResult = lResult + "" + ((DateTime)lEnum.Value).ToShortDateString() + " " + ((DateTime)lEnum.Value).ToShortTimeString() + "";
          lResult = lResult + "'";
        }
        else
          lResult = lResult + " '" + lEnum.Value + "'";
      }

      return lResult;
    }

    public string GetExistsStatement(string aTable, string aKeyColumn)
    {
      return GetExistsStatement(aTable, aKeyColumn, "", "");
    }

    public string GetExistsStatement(string aTable, string aKeyColumn, string aSecondKeyColumn)
    {
      return GetExistsStatement(aTable, aKeyColumn, aSecondKeyColumn, "");
    }

    /// <summary>
    /// Each key adds its condition only when that field has a value; with none, the query has no
    /// WHERE clause. An int value is written bare, anything else is quoted with apostrophes
    /// doubled. Names appear as passed and are looked up in lowercase. For example, ID=5 and
    /// code="A'1" give SELECT * FROM T WHERE ID = 5 AND code = 'A''1'.
    /// </summary>
    public string GetExistsStatement(string aTable, string aKeyColumn, string aSecondKeyColumn, string aThirdKeyColumn)
    {
      string lResult = "";

      lResult = "SELECT * FROM " + aTable;
      bool lAddedWhere = false;
      if (GetItem(aKeyColumn) != null)
      {
        if (GetItem(aKeyColumn).GetType() != typeof(int))
          lResult = lResult + " WHERE " + aKeyColumn + " = '" + GetItem(aKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + " WHERE " + aKeyColumn + " = " + GetItem(aKeyColumn);
        lAddedWhere = true;
      }

      if (aSecondKeyColumn != null
        && aSecondKeyColumn.Length > 0
        && GetItem(aSecondKeyColumn) != null)
      {
        lResult = lResult + (lAddedWhere ? " AND " : " WHERE ");
        if (GetItem(aSecondKeyColumn).GetType() != typeof(int))
          lResult = lResult + aSecondKeyColumn + " = '" + GetItem(aSecondKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + aSecondKeyColumn + " = " + GetItem(aSecondKeyColumn);
        lAddedWhere = true;
      }
      if (aThirdKeyColumn != null
        && aThirdKeyColumn.Length > 0
        && GetItem(aThirdKeyColumn) != null)
      {
        lResult = lResult + (lAddedWhere ? " AND " : " WHERE ");
        if (GetItem(aThirdKeyColumn).GetType() != typeof(int))
          lResult = lResult + aThirdKeyColumn + " = '" + GetItem(aThirdKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + aThirdKeyColumn + " = " + GetItem(aThirdKeyColumn);
      }

      return lResult;
    }

    public string GetUpdateStatement(string aTable, string aKeyColumn)
    {
      return GetUpdateStatement(aTable, aKeyColumn, "", "");
    }

    public string GetUpdateStatement(string aTable, string aKeyColumn, string aSecondKeyColumn)
    {
      return GetUpdateStatement(aTable, aKeyColumn, aSecondKeyColumn, "");
    }

    /// <summary>
    /// The SET list holds every non-null field except the key columns; the WHERE clause follows the
    /// same rules as GetExistsStatement. The second and third names are lowercased inside the loop,
    /// so they must not be null; the shorter overloads pass "".
    /// </summary>
    public string GetUpdateStatement(string aTable, string aKeyColumn, string aSecondKeyColumn, string aThirdKeyColumn)
    {
      string lResult = "";
      string lInner = "";
      IDictionaryEnumerator lEnum = GetEnum();

      while (lEnum != null && lEnum.MoveNext())
      {
        if (lResult.Length == 0)
        {
          lResult = "UPDATE " + aTable + " SET ";
        }
        if ((string)lEnum.Key != aKeyColumn.ToLower()
          && (string)lEnum.Key != aSecondKeyColumn.ToLower()
          && (string)lEnum.Key != aThirdKeyColumn.ToLower()
          && lEnum.Value != null)
        {
          if (lInner.Length > 0)
            lInner = lInner + ", ";
          lInner = lInner + (string)lEnum.Key + " = ";
          Type lType = lEnum.Value.GetType();
          if (lType == typeof(string))
          {
            lInner = lInner + "'";
            lInner = lInner + ((string)lEnum.Value).Replace("'", "''");
            lInner = lInner + "'";
          }
          else if (lType == typeof(DateTime))
          {
            lInner = lInner + "'";
            // Unlike insert and select, a DateTime is written with its default ToString text
            // rather than short date and short time.
            lInner = lInner + lEnum.Value;
            lInner = lInner + "'";
          }
          else
            lInner = lInner + " '" + lEnum.Value + "'";
        }
      }
      // The SET list is appended before the WHERE clause is built, which keeps the clause at the
      // end of the statement.
      lResult += lInner;

      bool lAddedWhere = false;
      if (GetItem(aKeyColumn) != null)
      {
        if (GetItem(aKeyColumn).GetType() != typeof(int))
          lResult = lResult + " WHERE " + aKeyColumn + " = '" + GetItem(aKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + " WHERE " + aKeyColumn + " = " + GetItem(aKeyColumn);
        lAddedWhere = true;
      }
      if (aSecondKeyColumn != null
        && aSecondKeyColumn.Length > 0
        && GetItem(aSecondKeyColumn) != null)
      {
        lResult = lResult + (lAddedWhere ? " AND " : " WHERE ");
        if (GetItem(aSecondKeyColumn).GetType() != typeof(int))
          lResult = lResult + aSecondKeyColumn + " = '" + GetItem(aSecondKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + aSecondKeyColumn + " = " + GetItem(aSecondKeyColumn);
        lAddedWhere = true;
      }
      if (aThirdKeyColumn != null
        && aThirdKeyColumn.Length > 0
        && GetItem(aThirdKeyColumn) != null)
      {
        lResult = lResult + (lAddedWhere ? " AND " : " WHERE ");
        if (GetItem(aThirdKeyColumn).GetType() != typeof(int))
          lResult = lResult + aThirdKeyColumn + " = '" + GetItem(aThirdKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + aThirdKeyColumn + " = " + GetItem(aThirdKeyColumn);
        lAddedWhere = true;
      }

      // Without a key value the statement would reach every row.
      if (!lAddedWhere)
        lResult = "";

      return lResult;
    }

    public string GetRemoveStatement(string aTable, string aKeyColumn)
    {
      // Null names are allowed here because the remove builder checks them for null before using
      // them.
      return GetRemoveStatement(aTable, aKeyColumn, null, null);
    }

    public string GetRemoveStatement(string aTable, string aKeyColumn, string aSecondKeyColumn)
    {
      return GetRemoveStatement(aTable, aKeyColumn, aSecondKeyColumn, null);
    }

    /// <summary>
    /// The WHERE clause is built exactly as in GetExistsStatement, using only key columns that have
    /// a value.
    /// </summary>
    public string GetRemoveStatement(string aTable, string aKeyColumn, string aSecondKeyColumn, string aThirdKeyColumn)
    {
      string lResult = "";

      lResult = "DELETE FROM " + aTable;
      bool lAddedWhere = false;
      if (GetItem(aKeyColumn) != null)
      {
        if (GetItem(aKeyColumn).GetType() != typeof(int))
          lResult = lResult + " WHERE " + aKeyColumn + " = '" + GetItem(aKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + " WHERE " + aKeyColumn + " = " + GetItem(aKeyColumn);
        lAddedWhere = true;
      }
      if (aSecondKeyColumn != null
        && aSecondKeyColumn.Length > 0
        && GetItem(aSecondKeyColumn) != null)
      {
        lResult = lResult + (lAddedWhere ? " AND " : " WHERE ");
        if (GetItem(aSecondKeyColumn).GetType() != typeof(int))
          lResult = lResult + aSecondKeyColumn + " = '" + GetItem(aSecondKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + aSecondKeyColumn + " = " + GetItem(aSecondKeyColumn);
        lAddedWhere = true;
      }
      if (aThirdKeyColumn != null
        && aThirdKeyColumn.Length > 0
        && GetItem(aThirdKeyColumn) != null)
      {
        lResult = lResult + (lAddedWhere ? " AND " : " WHERE ");
        if (GetItem(aThirdKeyColumn).GetType() != typeof(int))
          lResult = lResult + aThirdKeyColumn + " = '" + GetItem(aThirdKeyColumn).ToString().Replace("'", "''") + "'";
        else
          lResult = lResult + aThirdKeyColumn + " = " + GetItem(aThirdKeyColumn);
        lAddedWhere = true;
      }

      // Without a key value the statement would reach every row.
      if (!lAddedWhere)
        lResult = "";

      return lResult;
    }

    #endregion

    #region ToString Overrides
    public override string ToString()
    {
      // When the configured field is empty or missing, object.ToString returns the type's full
      // name.
      if (mToStringField.Length > 0
        && GetItem(mToStringField) != null)
        return Convert.ToString(GetItem(mToStringField));
      else
        return base.ToString();
    }
    #endregion
  }
}
