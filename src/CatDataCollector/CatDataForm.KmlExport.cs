/*
 * Writes the rows selected in the data grid to a KML file, one Placemark per qualifying row, with
 * an optional yellow route line joining them. ExportKml reads its filter and display settings from
 * the registry as strings, then walks the grid once. It skips rows by fix type, by a special-field
 * mode and by sampling, satellite and accuracy limits. SetDescriptionData builds each placemark's
 * HTML description. Output starts the export for the file name held in exportFileName.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CatCommon;
using CatCommon.CatRegistry;
using CatCommon.ExceptionLog;
using CatCommon.LanguageData;
using CatDataCollector.CatDataEvent;

namespace CatDataCollector
{
	public partial class CatDataForm : Form
	{
		/// <summary>
		/// Any exception is logged under "ListMessage_CREATE_KML" and not rethrown, so the caller
		/// gets no signal that the file is incomplete. Non-numeric or non-boolean registry text
		/// fails in Convert and ends the export this way.
		/// </summary>
		private void ExportKml(Object sender, CatDataEvent.CatDataEvent.OutputEventArgs e)
		{
			// Declared outside the try so the finally block can close whatever was opened.
			XmlTextWriter xmlWriter = null;
			try
			{
				xmlWriter = new XmlTextWriter(e.mszFile, System.Text.Encoding.UTF8);
				string precisionText = string.Empty;
				CatRegistry.Instance.GetKmlFilterPrecision(ref precisionText);
				int precision = Convert.ToInt32(precisionText);
				string dataLogsText = string.Empty;
				CatRegistry.Instance.GetKmlFilterDataLogs(ref dataLogsText);
				bool filterDataLogs = Convert.ToBoolean(dataLogsText);
				string satellitesText = string.Empty;
				CatRegistry.Instance.GetKmlFilterSatellites(ref satellitesText);
				int minSatellites = Convert.ToInt32(satellitesText);
				string sampleText = string.Empty;
				CatRegistry.Instance.GetKmlFilterSample(ref sampleText);
				// Kept rows are those where the running sample count is a multiple of this value.
				// Zero makes the modulo throw DivideByZeroException, which the catch logs.
				int sampleInterval = Convert.ToInt32(sampleText);
				string displayLineText = string.Empty;
				CatRegistry.Instance.GetKmlDisplayLine(ref displayLineText);
				bool displayLine = Convert.ToBoolean(displayLineText);
				string specialField = string.Empty;
				CatRegistry.Instance.GetKmlSpecialField(ref specialField);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 4;
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("kml");
				xmlWriter.WriteAttributeString("xmlns", KmlNamespace);
				xmlWriter.WriteAttributeString("xmlns:begin", "http://www.w3.org/2001/XMLSchema-instance");
				xmlWriter.WriteStartElement("Document");
				xmlWriter.WriteElementString("name", e.mszFile);
				// Runs inside Document and before Folder is opened, so anything it writes comes
				// ahead of the placemarks.
				this.WriteKmlStyle(xmlWriter);
				xmlWriter.WriteStartElement("Folder");
				string labelFormat = string.Empty;
				CatRegistry.Instance.GetKmlLabelFormat(ref labelFormat);
				// Counts only placemarks actually written, starting at 1, so skipped rows leave no
				// gaps in the numbering.
				int labelNumber = 1;
				string routeCoordinates = string.Empty;
				int sampleCount = 0;
				string label50s = LanguageData.Instance.GetTagFromName("ListMessage_excute_50s", "50s");
				string label5Hz = LanguageData.Instance.GetTagFromName("ListMessage_excute_5hz", "5Hz");
				string label5s = LanguageData.Instance.GetTagFromName("ListMessage_excute_5s", "5s");
				string label75s = LanguageData.Instance.GetTagFromName("ListMessage_excute_75s", "75s");
				string label8s = LanguageData.Instance.GetTagFromName("ListMessage_excute_8s", "8s");
				foreach (DataGridViewRow row in dataGrid.Rows)
				{
					// Only selected, visible rows whose fix text exactly matches one of these
					// entries are exported. The match is case-sensitive.
					if (row.Selected && row.Visible && (string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "GPS", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "L", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "WCDMA", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "CDMA ECIO", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "CDMA SINR", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "CDMAPilotMeas", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "CDMA FER", false) == 0 || string.Compare(row.Cells[gpsFixColumn].Value.ToString(), "Echo Factory", false) == 0))
					{
						int satellites = Convert.ToInt32(row.Cells[numberSatellitesColumn].Value);
						float accuracy = Convert.ToSingle(row.Cells[accuracyColumn].Value);
						bool highlight = false;
						// The special field picks one of three filtering modes, compared
						// case-insensitively. Any other value exports every qualifying row green,
						// with no sampling or limits.
						if (string.Compare(specialField, "50s", true) == 0)
						{
							if (filterDataLogs)
							{
								sampleCount++;
								// The counter goes up before the test. With an interval of 3, the
								// first two rows are dropped and the third is kept. A kept row
								// must also have at least minSatellites satellites and an accuracy
								// no greater than precision.
								if (sampleCount % sampleInterval != 0 || satellites < minSatellites || accuracy > precision)
								{
									continue;
								}
							}
						}
						else if (string.Compare(specialField, "Low", true) == 0)
						{
							string label = row.Cells[depthColumn].Value.ToString();
							// The depth text is compared with the five localized labels fetched
							// once before the loop. Matching rows go through the sampling filter.
							if (string.Compare(label, label50s, true) == 0 || string.Compare(label, label5Hz, true) == 0 || string.Compare(label, label5s, true) == 0 || string.Compare(label, label75s, true) == 0 || string.Compare(label, label8s, true) == 0)
							{
								if (filterDataLogs)
								{
									sampleCount++;
									if (sampleCount % sampleInterval != 0 || satellites < minSatellites || accuracy > precision)
									{
										continue;
									}
								}
							}
							else
							{
								// Rows with any other depth label bypass the filter, do not
								// advance the sample counter and are drawn red.
								highlight = true;
							}
						}
						else if (string.Compare(specialField, "GPS", true) == 0)
						{
							string source = row.Cells[swingWarningColumn].Value.ToString();
							// TrackLog rows are always exported and drawn red. All other rows
							// share the same sample counter as the other modes.
							if (string.Compare(source, "TrackLog", true) == 0)
							{
								highlight = true;
							}
							else if (filterDataLogs)
							{
								if (++sampleCount % sampleInterval != 0 || satellites < minSatellites || accuracy > precision)
								{
									continue;
								}
							}
						}
						xmlWriter.WriteStartElement("Placemark");
						// The comparison is ordinal and case-sensitive. Only the exact "<None>"
						// setting labels placemarks with date and time instead of a number.
						if (string.Compare(labelFormat, "<None>") == 0)
						{
							xmlWriter.WriteElementString("name", row.Cells[dateColumn].Value + "," + row.Cells[timeColumn].Value);
						}
						else
						{
							xmlWriter.WriteElementString("name", labelNumber.ToString());
							labelNumber++;
						}
						xmlWriter.WriteElementString("Lon", row.Cells[dateColumn].Value.ToString());
						xmlWriter.WriteElementString("Lat", row.Cells[timeColumn].Value.ToString());
						xmlWriter.WriteElementString("alt", row.Cells[numberSatellitesColumn].Value.ToString());
						string description = string.Empty;
						this.SetDescriptionData(row, ref description);
						xmlWriter.WriteStartElement("description");
						xmlWriter.WriteCData(description);
						xmlWriter.WriteEndElement();
						// The value is parsed with the user's culture and written invariant, so
						// "12,5" under a comma-decimal culture is written as "12.5". This keeps
						// the comma free to separate the coordinate triple.
						string longitude = Convert.ToDouble(row.Cells[longitudeColumn].Value.ToString(), System.Globalization.CultureInfo.CurrentCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
						string latitude = Convert.ToDouble(row.Cells[latitudeColumn].Value.ToString(), System.Globalization.CultureInfo.CurrentCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
						string altitude = Convert.ToDouble(row.Cells[altitudeColumn].Value.ToString(), System.Globalization.CultureInfo.CurrentCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
						string heading = Convert.ToDouble(row.Cells[headingColumn].Value.ToString(), System.Globalization.CultureInfo.CurrentCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
						xmlWriter.WriteStartElement("Point");
						xmlWriter.WriteElementString("longitude", longitude);
						xmlWriter.WriteElementString("latitude", latitude);
						xmlWriter.WriteElementString("altitude", altitude);
						xmlWriter.WriteElementString("extrude", "1");
						xmlWriter.WriteElementString("tilt", "0");
						xmlWriter.WriteElementString("drawOrder", heading);
						xmlWriter.WriteElementString("altitudeMode", "relativeToGround");
						xmlWriter.WriteEndElement();
						xmlWriter.WriteStartElement("LineString");
						string coordinates = longitude + "," + latitude + "," + altitude;
						// Every exported point is appended, one per line, to the coordinates of
						// the optional route line.
						routeCoordinates = routeCoordinates + coordinates + Environment.NewLine;
						xmlWriter.WriteElementString("coordinates", coordinates);
						xmlWriter.WriteEndElement();
						if (highlight)
						{
							// Highlighted rows, from the Low or GPS modes, get the red style and
							// all others green.
							xmlWriter.WriteElementString("styleUrl", "#Red");
						}
						else
						{
							xmlWriter.WriteElementString("styleUrl", "#Green");
						}
						xmlWriter.WriteEndElement();
					}
				}
				// The route line uses the same point order as the placemarks. With no rows
				// exported, its coordinates are empty.
				if (displayLine)
				{
					xmlWriter.WriteStartElement("Placemark");
					xmlWriter.WriteElementString("name", "None");
					xmlWriter.WriteElementString("styleUrl", "#Yellow");
					xmlWriter.WriteStartElement("LineString");
					xmlWriter.WriteElementString("description", "Route Preview");
					xmlWriter.WriteElementString("coordinates", routeCoordinates);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
				// These close Folder, Document and kml, in that order.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Flush();
			}
			catch (Exception ex)
			{
				ExceptionLog.Instance.Write("ListMessage_CREATE_KML", ex);
			}
			finally
			{
				// A failure part way through still releases the file.
				if (xmlWriter != null)
				{
					xmlWriter.Close();
				}
			}
		}

		/// <summary>
		/// Runs on the export worker: writes the selected rows to the file chosen in the export
		/// dialog.
		/// </summary>
		public void Output()
		{
			// Passes the form as sender. Errors are logged inside ExportKml rather than surfaced
			// here.
			this.ExportKml(this, new CatDataEvent.CatDataEvent.OutputEventArgs(exportFileName));
		}

		/// <summary>
		/// The placemark's description: the header and value of each visible column, a line each.
		/// </summary>
		private void SetDescriptionData(DataGridViewRow row, ref string description)
		{
			// Seeded with the incoming text, so columns are appended after it. ExportKml always
			// passes an empty string.
			StringBuilder text = new StringBuilder(description);
			foreach (DataGridViewCell cell in row.Cells)
			{
				if (cell.OwningColumn.Visible)
				{
					// "<br/>" is kept as markup because the result is written as CDATA. A null
					// cell value appends nothing after the header.
					text.Append(cell.OwningColumn.HeaderText).Append(": ").Append(cell.Value).Append("<br/>");
				}
			}
			description = text.ToString();
		}
	}
}
