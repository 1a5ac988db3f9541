/*
 * Loads the data-collection settings from an XML file in the application data folder, lets callers
 * query and change them, and saves them back. Each setting has a name, a visibility flag and three
 * indices. The file is created with defaults if it does not exist. The single shared instance is
 * created lazily by Instance, and its constructor reads the file, so the list is filled before any
 * lookup. Lookups scan the list in file order and stop at the first match, and setters change the
 * shared element objects in place. WriteXML copies those values into the existing file's nodes,
 * matched by name. Read and write errors are logged and swallowed, so the list can be left
 * unchanged or partly filled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace CatDataCollector.DataCollectionData
{
  /// <summary>
  /// Class containing all DataCollection from CatDataCollection.xml
  /// </summary>
  public class DataCollectionData
  {
    /// <summary>
    /// List of data collection elements
    /// </summary>
    private List<DataCollectionElement> mDataCollection;

    /// <summary>
    /// Singleton instance
    /// </summary>
    private static DataCollectionData sInstance = null;

    /// <summary>
    /// private constructor from singleton
    /// </summary>
    private DataCollectionData()
    {
      // The list must exist before ReadXML, which clears it and adds to it.
      mDataCollection = new List<DataCollectionElement>();
      ReadXML();
    }

    /// <summary>
    /// Singleton instance property
    /// </summary>
    public static DataCollectionData Instance
    {
      get
      {
        // The first access builds the instance, which reads the XML file and may create it first;
        // later accesses reuse the same object and do not reload.
        if (sInstance == null)
        {
          sInstance = new DataCollectionData();
        }
        return sInstance;
      }
    }

    /// <summary>
    /// Indicate if all DataCOllectionElement are default
    /// </summary>
    public bool Default
    {
      get
      {
        // Starts as true, so an empty collection counts as default; the loop stops at the first
        // element that is not default.
        bool bRetValue = true;
        try
        {
          foreach (DataCollectionElement dcElement in mDataCollection)
          {
            if (dcElement.Default == false)
            {
              bRetValue = false;
              break;
            }
          }
        }
        catch (Exception ex)
        {
          CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in Default property from DataCollectionData", ex);
        }
        return (bRetValue);
      }
    }

    /// <summary>
    /// Reset all DataCollection elements to default
    /// </summary>
    public void Reset()
    {
      // Only the in-memory elements change; the file keeps its old values until WriteXML is
      // called.
      foreach (DataCollectionElement dcElement in mDataCollection)
      {
        dcElement.Reset();
      }
    }

    /// <summary>
    /// Number of items in collection
    /// </summary>
    public int Count
    {
      get
      {
        return (mDataCollection.Count);
      }
    }

    /// <summary>
    /// Return a DataCollectionElement from element's name
    /// </summary>
    /// <param name="szName">Element's name to retrieve</param>
    /// <returns>DataCollectionElement found</returns>
    public DataCollectionElement GetElementFromName(string szName)
    {
      // When no name matches, this freshly constructed element is returned instead of null, so
      // changes made to it never reach the collection. The comparison is ordinal and
      // case-sensitive, and with duplicate names the first one wins.
      DataCollectionElement dcRetValue = new DataCollectionElement();

      foreach (DataCollectionElement element in mDataCollection)
      {
        if (element.Name == szName)
        {
          dcRetValue = element;
          break;
        }
      }
      return (dcRetValue);
    }

    /// <summary>
    /// Get element name from Element's DisplayIndex
    /// </summary>
    /// <param name="nIndex">Index of element to find</param>
    /// <returns>Name of element at index or empty if not found</returns>
    public string GetNameFromDisplayIndex(int nIndex)
    {
      // Returns the name of the first element with this DisplayIndex, or an empty string if none
      // has it.
      string szName = System.String.Empty;
      foreach (DataCollectionElement element in mDataCollection)
      {
        if (element.DisplayIndex == nIndex)
        {
          szName = element.Name;
          break;
        }
      }
      return (szName);
    }

    /// <summary>
    /// Get element from OverallIndex attribute
    /// </summary>
    /// <param name="nOverallIndex">Overall index to search</param>
    /// <returns>DataCollectionElement at OverallIndex</returns>
    public DataCollectionElement GetElementFromOverallIndex(int nOverallIndex)
    {
      // As with the name lookup, a miss returns a new standalone element rather than null.
      DataCollectionElement dcRetValue = new DataCollectionElement();

      foreach (DataCollectionElement element in mDataCollection)
      {
        if (element.OverallIndex == nOverallIndex)
        {
          dcRetValue = element;
          break;
        }
      }
      return (dcRetValue);
    }

    /// <summary>
    /// Set element attribute from its name
    /// </summary>
    /// <param name="szName">Name of DataCollectionElement to set</param>
    /// <param name="bVisible">Element visibility</param>
    /// <param name="nOverallIndex">Element OverallIndex</param>
    /// <param name="nDisplayIndex">Element DisplayIndex</param>
    public void SetElementAttributesFromName(string szName, bool bVisible, int nOverallIndex, int nDisplayIndex)
    {
      // An unknown name is ignored silently; InitialIndex is never changed here.
      foreach (DataCollectionElement element in mDataCollection)
      {
        if (element.Name == szName)
        {
          element.Visible = bVisible;
          element.OverallIndex = nOverallIndex;
          element.DisplayIndex = nDisplayIndex;
          break;
        }
      }
    }

    /// <summary>
    /// Retrieve list of visible fields
    /// </summary>
    /// <param name="szFields">List</param>
    public void GetVisibleFields(ref List<string> szFields)
    {
      // Names are appended in file order, not sorted by DisplayIndex, and the caller's list is not
      // cleared first, so existing entries stay in front.
      foreach (DataCollectionElement dcElement in mDataCollection)
      {
        if (dcElement.Visible)
        {
          szFields.Add(dcElement.Name);
        }
      }
    }

    /// <summary>
    /// Read informations from CatDataCollection.xml file
    /// </summary>
    public void ReadXML()
    {
      try
      {
        string szFilePath = string.Empty;

        // The folder string is filled by reference and the file name is appended with no separator
        // added, so the folder value must already end with one.
        CatCommon.CatRegistry.CatRegistry.Instance.GetDataFolder(ref szFilePath);

        string szCatFile = szFilePath + @"CatDataCollection.xml";

        // On first run the default file is written so that the read below always has a file to
        // open.
        if (File.Exists(szCatFile) == false)
        {
          CreateConfigFile(szCatFile);
        }

        // Clearing makes a repeated call replace the list rather than append duplicates.
        mDataCollection.Clear();

        XPathDocument doc;
        // XPathDocument loads the whole file into memory, so the stream can be closed before the
        // queries run.
        using (FileStream fs = new FileStream(szCatFile, FileMode.Open, FileAccess.Read))
        {
          doc = new XPathDocument(fs);
        }
        XPathNavigator nav = doc.CreateNavigator();

        // Selects every DataElement's text attribute; each name found is then used to build the
        // per-element queries below.
        XPathExpression path = nav.Compile("/Root/gDataCollection/DataElement/@text");
        XPathNodeIterator nodes = nav.Select(path);
        while (nodes.MoveNext())
        {
          XPathNavigator nav2 = nodes.Current.Clone();
          string szElementName = nav2.Value;

          // For the name VIN this gives /Root/gDataCollection/DataElement[@text='VIN']/Title. The
          // Title node holds the visibility flag as text. If a node is missing, SelectSingleNode
          // returns null and the resulting exception ends the whole read. If two elements share a
          // name, both get the first one's values.
          string szSelector = string.Format(CultureInfo.InvariantCulture, "/Root/gDataCollection/DataElement[@text='{0}']/Title", szElementName);
          bool bVisible = System.Convert.ToBoolean(nav.SelectSingleNode(szSelector).Value);

          string szInitialIndexSelector = string.Format(CultureInfo.InvariantCulture, "/Root/gDataCollection/DataElement[@text='{0}']/Index/InitialIndex", szElementName);
          int nInitIndex = System.Convert.ToInt32(nav.SelectSingleNode(szInitialIndexSelector).Value);

          string szOverallIndexSelector = string.Format(CultureInfo.InvariantCulture, "/Root/gDataCollection/DataElement[@text='{0}']/Index/OverallIndex", szElementName);
          int nOverallIndex = System.Convert.ToInt32(nav.SelectSingleNode(szOverallIndexSelector).Value);

          string szDisplayIndexSelector = string.Format(CultureInfo.InvariantCulture, "/Root/gDataCollection/DataElement[@text='{0}']/Index/DisplayIndex", szElementName);
          int nDisplayIndex = System.Convert.ToInt32(nav.SelectSingleNode(szDisplayIndexSelector).Value);

          // Argument order is name, visibility, InitialIndex, OverallIndex, DisplayIndex.
          mDataCollection.Add(new DataCollectionElement(szElementName, bVisible, nInitIndex, nOverallIndex, nDisplayIndex));
        }
      }
      catch (Exception ex)
      {
        // Elements added before the failure stay in the list, and later ones are lost.
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in ReadXML from DataCollectionData", ex);

                Console.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Write informations to CatDataCollection.xml file
    /// </summary>
    public void WriteXML()
    {
      try
      {
        string szFilePath = string.Empty;

        CatCommon.CatRegistry.CatRegistry.Instance.GetDataFolder(ref szFilePath);

        string szCatFile = szFilePath + @"CatDataCollection.xml";

        XmlDocument xmlDoc = new XmlDocument();
        // Unlike ReadXML, this does not create a missing file; loading fails, the error is logged
        // and nothing is written.
        xmlDoc.Load(szCatFile);

        // Only nodes already in the file are updated; an in-memory element without a matching node
        // is not saved.
        XmlNodeList elementList = xmlDoc.SelectNodes("/Root/gDataCollection/DataElement");

        foreach (XmlNode element in elementList)
        {
          // The name comes from the node's first attribute. If it matches no element, the fresh
          // default element from GetElementFromName supplies the values written.
          DataCollectionElement elementToWrite = GetElementFromName(element.Attributes[0].Value);

          foreach (XmlNode child in element.ChildNodes)
          {
            if (string.Compare(child.Name, "Title") == 0)
            {
              // Convert.ToString on a bool gives True or False, which Convert.ToBoolean in ReadXML
              // parses back.
              child.InnerText = System.Convert.ToString(elementToWrite.Visible);
            }
            else if (string.Compare(child.Name, "Index") == 0)
            {
              foreach (XmlNode indexValue in child.ChildNodes)
              {
                if (string.Compare(indexValue.Name, "InitialIndex") == 0)
                {
                  indexValue.InnerText = elementToWrite.InitialIndex.ToString();
                }
                else if (string.Compare(indexValue.Name, "OverallIndex") == 0)
                {
                  indexValue.InnerText = elementToWrite.OverallIndex.ToString();
                }
                else if (string.Compare(indexValue.Name, "DisplayIndex") == 0)
                {
                  indexValue.InnerText = elementToWrite.DisplayIndex.ToString();
                }
              }
            }
          }
        }

        // Overwrites the file in ASCII with indented formatting.
        using (XmlTextWriter writer = new XmlTextWriter(szCatFile, Encoding.ASCII))
        {
          writer.Formatting = Formatting.Indented;

          xmlDoc.Save(writer);
        }
      }
      catch (Exception ex)
      {
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in WriteXML from DataCollectionData", ex);

                Console.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Debug purpose
    /// </summary>
    public void Debug()
    {
      // Delegates to each element's own Debug method, in list order.
      foreach (DataCollectionElement dcElement in mDataCollection)
      {
        dcElement.Debug();
      }
    }

    /// <summary>
    /// Create the xml file
    /// </summary>
    /// <param name="szFile">Name of file to create</param>
    private void CreateConfigFile(string szFile)
    {
      // The default document has 49 elements, indices 0 to 48, with the last name read from the
      // string table resource. Every element starts invisible, with all three indices equal to its
      // position.
      string xmlValue = "<Root>" + Environment.NewLine +
                        "   <gDataCollection>" + Environment.NewLine +
                        "" + Environment.NewLine +
                        CreateXmlNodes("VIN", 0) +
                        CreateXmlNodes("UTC_Time", 1) +
                        CreateXmlNodes("Timestamp", 2) +
                        CreateXmlNodes("Timer", 3) +
                        CreateXmlNodes("User_Eqpt", 4) +
                        CreateXmlNodes("Log_Type", 5) +
                        CreateXmlNodes("Log_Type_Cat", 6) +
                        CreateXmlNodes("Trans", 7) +
                        CreateXmlNodes("Log_Type_Engine", 8) +
                        CreateXmlNodes("Eng_Idle_Status", 9) +
                        CreateXmlNodes("Veh_Move_Status", 10) +
                        CreateXmlNodes("Cooling_Jacket_Temp", 11) +
                        CreateXmlNodes("Eng_Coolant_Temp", 12) +
                        CreateXmlNodes("Ambient_Air_Temp", 13) +
                        CreateXmlNodes("Barometric_Pressure", 14) +
                        CreateXmlNodes("Eng_Oil_Press", 15) +
                        CreateXmlNodes("Eng_RPM", 16) +
                        CreateXmlNodes("Turbo_Boost_Press", 17) +
                        CreateXmlNodes("Veh_Speed", 18) +
                        CreateXmlNodes("Max_Veh_Speed", 19) +
                        CreateXmlNodes("Max_Veh_Acc", 20) +
                        CreateXmlNodes("Max_Veh_Dec", 21) +
                        CreateXmlNodes("Sum_Idle_Time", 22) +
                        CreateXmlNodes("Sum_Run_Time", 23) +
                        CreateXmlNodes("Sum_Travel_Dist", 24) +
                        CreateXmlNodes("Payload", 25) +
                        CreateXmlNodes("Trash_Level", 26) +
                        CreateXmlNodes("Sealing_Pwr", 27) +
                        CreateXmlNodes("Blade_Position", 28) +
                        CreateXmlNodes("Latitude", 29) +
                        CreateXmlNodes("Longitude", 30) +
                        CreateXmlNodes("Oil_Life_Remaining", 31) +
                        CreateXmlNodes("System_Volts", 32) +
                        CreateXmlNodes("New_Hydr_OIl_Temp", 33) +
                        CreateXmlNodes("UIC_Log_ID", 34) +
                        CreateXmlNodes("Serial_Number", 35) +
                        CreateXmlNodes("Wheel_Steer_Angle", 36) +
                        CreateXmlNodes("Payload_Percent", 37) +
                        CreateXmlNodes("Particulate_Sensor_Status", 38) +
                        CreateXmlNodes("Dpf_Actv_Status", 39) +
                        CreateXmlNodes("Fuel_Rate", 40) +
                        CreateXmlNodes("Fuel_Consumption", 41) +
                        CreateXmlNodes("Parking_Brake_Status", 42) +
                        CreateXmlNodes("Cab_Tilt", 43) +
                        CreateXmlNodes("Fwd_Rev_Ind", 44) +
                        CreateXmlNodes("Service_Hour", 45) +
                        CreateXmlNodes("Dist_Lst_Srv", 46) +
                        CreateXmlNodes("Time_Lst_Srv", 47) +
                        CreateXmlNodes(EmbeddedResources.StringTable.ReadString(17128), 48) +
                        "   </gDataCollection>" + Environment.NewLine +
                        "</Root>" + Environment.NewLine;

      // Writes the text as is; a file already at this path would be replaced.
      File.WriteAllText(szFile, xmlValue);
    }

    /// <summary>
    /// Return a xml text
    /// </summary>
    private string CreateXmlNodes(string szName, int nIndex)
    {
      string szXml = string.Empty;

      // The same index is written into all three index fields, and Title starts as false. For
      // example, CreateXmlNodes("VIN", 0) yields InitialIndex, OverallIndex and DisplayIndex all 0
      // with visibility false.
      szXml = string.Format("<DataElement text=\"{0}\">" + Environment.NewLine +
                            "         <Title>false</Title>" + Environment.NewLine +
                            "         <Index>" + Environment.NewLine +
                            "            <InitialIndex>{1}</InitialIndex>" + Environment.NewLine +
                            "            <OverallIndex>{1}</OverallIndex>" + Environment.NewLine +
                            "            <DisplayIndex>{1}</DisplayIndex>" + Environment.NewLine +
                            "         </Index>" + Environment.NewLine +
                            "      </DataElement>" + Environment.NewLine, szName, nIndex);
      return (szXml);
    }
  }
}
