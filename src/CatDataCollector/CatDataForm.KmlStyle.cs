/*
 * Writes the KML Style and StyleMap elements that set how markers and an optional line look,
 * building every colour, scale and icon path from registry settings. WriteKmlStyle first reads all
 * settings through CatRegistry.Instance and the colour helpers, then writes four marker styles, an
 * optional line style and two style maps that pair a normal and a highlight style by id. Each
 * colour helper reads three channel values and packs them in KML's alpha, blue, green, red hex
 * order; it logs and returns a fallback string if a read or conversion throws. The label and line
 * colours share one routine that takes the registry getters as delegates. The method only appends
 * elements to the writer it is given, so the caller must place the writer where Style elements
 * belong and must open and close the document.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using CatCommon.CatRegistry;
using CatCommon.ExceptionLog;

namespace CatDataCollector
{
  public partial class CatDataForm : Form
  {
      /// <summary>
      /// Writes the styles in a fixed order: NormalStyle, HighlightStyle, SpecialNormalStyle,
      /// SpecialHighlightStyle, then Line if enabled, then NormalMap and SpecialMap. The maps refer
      /// to the styles by the same ids, so renaming an id means changing both places.
      /// </summary>
      private void WriteKmlStyle(XmlTextWriter xmlWriter)
      {
          // Every exception is logged here and not rethrown, so the caller gets no sign that
          // styles are missing or that an element was left open partway through.
          try
          {
              string iconScale = string.Empty;
              // Registry values arrive as strings through ref parameters and are converted here;
              // text that is not an integer makes Convert.ToInt32 throw, which ends the whole
              // method at the catch below.
              CatRegistry.Instance.GetKmlIconScale(ref iconScale);
              // The stored scale is ten times the KML scale, so a setting of "12" gives 1.2 and
              // "10" gives 1.0.
              float iconNormalScale = Convert.ToInt32(iconScale) / 10.0F;

              // The colour helpers catch their own errors, so a bad colour setting does not stop
              // style writing; that style just gets the helper's fallback string.
              string normalColour = GetIconNormalColour();
              string highlightColour = GetIconHighlightColour();

              string specialScale = string.Empty;
              CatRegistry.Instance.GetKmlSpecialScale(ref specialScale);
              float specialNormalScale = Convert.ToInt32(specialScale) / 10.0F;

              string specialNormalColour = GetSpecialNormalColour();

              string specialHighlightColour = GetSpecialHighlightColour();

              string labelOpacity = string.Empty;
              CatRegistry.Instance.GetKmlLabelColourOpacity(ref labelOpacity);
              // Every setting is read and converted before the first element is written, so a bad
              // value in any of them (for example a non-numeric scale) is caught before any Style
              // is written, and the method then writes nothing.
              int labelIconNormalOpacity = Convert.ToInt32(labelOpacity);

              //Normal
              string labelNormalColour = createLabelNormalColour();
              
              //Highlight
              string labelHighlightColour = createLabelHighlightColour();
              

              //Line
              string displayLine = string.Empty;
              CatRegistry.Instance.GetKmlDisplayLine(ref displayLine);
              // Convert.ToBoolean accepts "True" or "False" in any letter case; any other text
              // throws and, like the other reads, stops all output.
              bool generateLine = Convert.ToBoolean(displayLine);

              string lineWidth = string.Empty;
              CatRegistry.Instance.GetKmlLineWidth(ref lineWidth);
              int lineWidthNumber = Convert.ToInt32(lineWidth);
              string labelLineColour = createLabelLineColour();

              string labelScale = string.Empty;
              CatRegistry.Instance.GetKmlLabelScale(ref labelScale);
              // Divided by ten like the icon scales, so "8" gives a label scale of 0.8.
              float labelIconScale = Convert.ToInt32(labelScale) / 10.0F;

              string iconPath = string.Empty;
              CatRegistry.Instance.GetKmlIconPath(ref iconPath);

              string specialIconPath = string.Empty;
              CatRegistry.Instance.GetKmlSpecialPath(ref specialIconPath);

              //Normal
              {
                  // The id attribute has to be written straight after WriteStartElement, before
                  // any child element, or XmlTextWriter will throw.
                  xmlWriter.WriteStartElement("Style");
                  xmlWriter.WriteAttributeString("id", "NormalStyle");

                  //Place marker
                  xmlWriter.WriteStartElement("IconStyle");
                  xmlWriter.WriteElementString("color", normalColour);
                  // InvariantCulture makes the decimal separator a dot under every locale; a comma
                  // would not parse as a KML number.
                  xmlWriter.WriteElementString("scale", iconNormalScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
                  // The Icon element wraps only href and is closed at once, so the hotSpot that
                  // follows is a sibling inside IconStyle.
                  xmlWriter.WriteStartElement("Icon");
                  xmlWriter.WriteElementString("href", iconPath);
                  xmlWriter.WriteEndElement();

                  //Hot spot
                  xmlWriter.WriteStartElement("hotSpot");
                  // Fraction units of 0.5 and 0.5 anchor the centre of the icon image on the
                  // placemark's coordinate, not its corner.
                  xmlWriter.WriteAttributeString("x", "0.5");
                  xmlWriter.WriteAttributeString("y", "0.5");
                  xmlWriter.WriteAttributeString("xunits", "fraction");
                  xmlWriter.WriteAttributeString("yunits", "fraction");
                  xmlWriter.WriteEndElement();
                  // This second WriteEndElement closes IconStyle, so LabelStyle is written as its
                  // sibling inside Style.
                  xmlWriter.WriteEndElement();

                  //Label
                  xmlWriter.WriteStartElement("LabelStyle");
                  xmlWriter.WriteElementString("color", labelNormalColour);
                  xmlWriter.WriteElementString("scale", labelIconScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
                  xmlWriter.WriteEndElement();
                  // Closes the NormalStyle Style element.
                  xmlWriter.WriteEndElement();
              }

              //Highlighted
              {
                  xmlWriter.WriteStartElement("Style");
                  xmlWriter.WriteAttributeString("id", "HighlightStyle");

                  //Place marker
                  xmlWriter.WriteStartElement("IconStyle");
                  // The highlight icon is 0.2 larger than the normal one, so a stored "12" gives
                  // about 1.4 here. Float addition can add a tiny error to the printed digits.
                  xmlWriter.WriteElementString("scale", (iconNormalScale + 0.2F).ToString(System.Globalization.CultureInfo.InvariantCulture)); //Resize it
                  // Uses the highlight icon colour but the same icon image as the normal style, so
                  // only size and tint change when a marker is highlighted.
                  xmlWriter.WriteElementString("color", highlightColour);
                  xmlWriter.WriteStartElement("Icon");
                  xmlWriter.WriteElementString("href", iconPath);
                  xmlWriter.WriteEndElement();

                  //Hot spot
                  xmlWriter.WriteStartElement("hotSpot");
                  xmlWriter.WriteAttributeString("x", "0.5");
                  xmlWriter.WriteAttributeString("y", "0.5");
                  xmlWriter.WriteAttributeString("xunits", "fraction");
                  xmlWriter.WriteAttributeString("yunits", "fraction");
                  xmlWriter.WriteEndElement();
                  xmlWriter.WriteEndElement();

                  //Label
                  xmlWriter.WriteStartElement("LabelStyle");
                  // Label colours for the highlight style come from the label highlight channel
                  // settings. The alpha is the same label opacity used in the normal style.
                  xmlWriter.WriteElementString("color", labelHighlightColour);
                  // The label grows by the same 0.2 as the icon, so a label scale of 0.8 becomes
                  // about 1.0 when highlighted.
                  xmlWriter.WriteElementString("scale", (labelIconScale + 0.2F).ToString(System.Globalization.CultureInfo.InvariantCulture));
                  xmlWriter.WriteEndElement();
                  xmlWriter.WriteEndElement();
              }

              //Special normal
              {
                  // The special styles match the normal pair in structure but take their scale,
                  // colours and icon from the Special settings.
                  xmlWriter.WriteStartElement("Style");
                  xmlWriter.WriteAttributeString("id", "SpecialNormalStyle");

                  //Place marker
                  xmlWriter.WriteStartElement("IconStyle");
                  xmlWriter.WriteElementString("color", specialNormalColour);
                  xmlWriter.WriteElementString("scale", specialNormalScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
                  xmlWriter.WriteStartElement("Icon");
                  xmlWriter.WriteElementString("href", specialIconPath);
                  xmlWriter.WriteEndElement();

                  //Hot spot
                  xmlWriter.WriteStartElement("hotSpot");
                  xmlWriter.WriteAttributeString("x", "0.5");
                  xmlWriter.WriteAttributeString("y", "0.5");
                  xmlWriter.WriteAttributeString("xunits", "fraction");
                  xmlWriter.WriteAttributeString("yunits", "fraction");
                  xmlWriter.WriteEndElement();
                  xmlWriter.WriteEndElement();

                  //Label
                  xmlWriter.WriteStartElement("LabelStyle");
                  // The special styles reuse the ordinary label colours and scale, so only the
                  // icon changes between ordinary and special markers.
                  xmlWriter.WriteElementString("color", labelNormalColour);
                  xmlWriter.WriteElementString("scale", labelIconScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
                  xmlWriter.WriteEndElement();
                  xmlWriter.WriteEndElement();
              }

              //Special highlight
              {
                  xmlWriter.WriteStartElement("Style");
                  xmlWriter.WriteAttributeString("id", "SpecialHighlightStyle");

                  //Place marker
                  xmlWriter.WriteStartElement("IconStyle");
                  // Enlarged by 0.2 from the special scale, in the same way as HighlightStyle.
                  xmlWriter.WriteElementString("scale", (specialNormalScale + 0.2F).ToString(System.Globalization.CultureInfo.InvariantCulture));
                  xmlWriter.WriteElementString("color", specialHighlightColour);
                  xmlWriter.WriteStartElement("Icon");
                  xmlWriter.WriteElementString("href", specialIconPath);
                  xmlWriter.WriteEndElement();

                  //Hot spot
                  xmlWriter.WriteStartElement("hotSpot");
                  xmlWriter.WriteAttributeString("x", "0.5");
                  xmlWriter.WriteAttributeString("y", "0.5");
                  xmlWriter.WriteAttributeString("xunits", "fraction");
                  xmlWriter.WriteAttributeString("yunits", "fraction");
                  xmlWriter.WriteEndElement();
                  xmlWriter.WriteEndElement();

                  //Label
                  xmlWriter.WriteStartElement("LabelStyle");
                  xmlWriter.WriteElementString("color", labelHighlightColour);
                  xmlWriter.WriteElementString("scale", (labelIconScale + 0.2F).ToString(System.Globalization.CultureInfo.InvariantCulture));
                  xmlWriter.WriteEndElement();
                  xmlWriter.WriteEndElement();
              }

              // With the display setting false no Line style is written, so anything that refers
              // to "#Line" would find no matching style.
              if (generateLine)
              {
                  //Create a style for the line
                  xmlWriter.WriteStartElement("Style");
                  xmlWriter.WriteAttributeString("id", "Line");
                  xmlWriter.WriteStartElement("LineStyle");
                  xmlWriter.WriteElementString("color", labelLineColour);
                  // An integer needs no culture setting; the value is written as a width in its
                  // stored form, without the divide-by-ten used for scales.
                  xmlWriter.WriteElementString("width", lineWidthNumber.ToString());
                  xmlWriter.WriteEndElement(); //LineStyle
                  xmlWriter.WriteStartElement("PolyStyle");
                  // The line colour also takes its alpha from the label opacity setting, because
                  // createLabelLineColour goes through CreateLabelColour.
                  xmlWriter.WriteElementString("color", labelLineColour); //The colour of the line joining the placename to placemark
                  xmlWriter.WriteEndElement(); //PolyStyle
                  xmlWriter.WriteEndElement(); //Style
              }

              //Normal style map
              {
                  // A StyleMap lets a placemark name one id and switch between its normal and
                  // highlight styles; each styleUrl is '#' plus the id of a Style written above.
                  xmlWriter.WriteStartElement("StyleMap");
                  xmlWriter.WriteAttributeString("id", "NormalMap");
                  xmlWriter.WriteStartElement("Pair");
                  xmlWriter.WriteElementString("key", "normal");
                  xmlWriter.WriteElementString("styleUrl", "#NormalStyle");
                  xmlWriter.WriteEndElement(); //Pair
                  xmlWriter.WriteStartElement("Pair");
                  xmlWriter.WriteElementString("key", "highlight");
                  xmlWriter.WriteElementString("styleUrl", "#HighlightStyle");
                  xmlWriter.WriteEndElement(); //Pair
                  xmlWriter.WriteEndElement(); //StyleMap
              }

              //Special style map
              {
                  // Same shape as NormalMap, pointing at the two special styles.
                  xmlWriter.WriteStartElement("StyleMap");
                  xmlWriter.WriteAttributeString("id", "SpecialMap");
                  xmlWriter.WriteStartElement("Pair");
                  xmlWriter.WriteElementString("key", "normal");
                  xmlWriter.WriteElementString("styleUrl", "#SpecialNormalStyle");
                  xmlWriter.WriteEndElement(); //Pair
                  xmlWriter.WriteStartElement("Pair");
                  xmlWriter.WriteElementString("key", "highlight");
                  xmlWriter.WriteElementString("styleUrl", "#SpecialHighlightStyle");
                  xmlWriter.WriteEndElement(); //Pair
                  xmlWriter.WriteEndElement(); //StyleMap
              }
          }
          catch (Exception exc)
          {
              // Only the exception and this fixed message are logged; nothing identifies which
              // setting failed.
              ExceptionLog.Instance.Write("KML error - an error generating the KML marker style", exc);
          }
      }

      private string GetIconNormalColour()
      {
          // Fallback returned unchanged if any registry read or conversion below throws.
          string colour = "00000000";

          try
          {
              string normalRed = string.Empty;
              string normalGreen = string.Empty;
              string normalBlue = string.Empty;

              int normalRedNumber = 0;
              int normalGreenNumber = 0;
              int normalBlueNumber = 0;

              // Each channel is converted right after it is read, so a bad red value throws before
              // green and blue are read.
              CatRegistry.Instance.GetKmlIconColourNormalRed(ref normalRed);
              normalRedNumber = Convert.ToInt32(normalRed);
              CatRegistry.Instance.GetKmlIconColourNormalGreen(ref normalGreen);
              normalGreenNumber = Convert.ToInt32(normalGreen);
              CatRegistry.Instance.GetKmlIconColourNormalBlue(ref normalBlue);
              normalBlueNumber = Convert.ToInt32(normalBlue);

              // KML orders colours as alpha, blue, green, red. The alpha is fixed at FF here, and
              // each channel becomes two lowercase hex digits. For example, red 255, green 128 and
              // blue 0 give "FF0080ff".
              colour = "FF" + normalBlueNumber.ToString("x02") + normalGreenNumber.ToString("x02") + normalRedNumber.ToString("x02");
          }
          catch (Exception exc)
          {
              ExceptionLog.Instance.Write("KML error - an error getting normal colour", exc);
          }

          return colour;
      }

      private string GetIconHighlightColour()
      {
          // Same fallback rule as GetIconNormalColour.
          string colour = "00000000";

          try
          {
              string highlightRed = string.Empty;
              string highlightGreen = string.Empty;
              string highlightBlue = string.Empty;

              int highlightRedNumber = 0;
              int highlightGreenNumber = 0;
              int highlightBlueNumber = 0;

              CatRegistry.Instance.GetKmlIconColourHighlightRed(ref highlightRed);
              highlightRedNumber = Convert.ToInt32(highlightRed);
              CatRegistry.Instance.GetKmlIconColourHighlightGreen(ref highlightGreen);
              highlightGreenNumber = Convert.ToInt32(highlightGreen);
              CatRegistry.Instance.GetKmlIconColourHighlightBlue(ref highlightBlue);
              highlightBlueNumber = Convert.ToInt32(highlightBlue);

              // Same packing as the normal colour, from the highlight channel settings, with the
              // alpha again fixed at FF.
              colour = "FF" + highlightBlueNumber.ToString("x02") + highlightGreenNumber.ToString("x02") + highlightRedNumber.ToString("x02");
          }
          catch (Exception exc)
          {
              ExceptionLog.Instance.Write("KML error - an error getting highlight colour", exc);
          }

          return colour;
      }

      private string GetSpecialNormalColour()
      {
          // Returned as-is when a special normal channel setting fails to read or convert.
          string colour = "00000000";

          try
          {
              string normalRed = string.Empty;
              string normalGreen = string.Empty;
              string normalBlue = string.Empty;

              int normalRedNumber = 0;
              int normalGreenNumber = 0;
              int normalBlueNumber = 0;

              CatRegistry.Instance.GetKmlSpecialColourNormalRed(ref normalRed);
              normalRedNumber = Convert.ToInt32(normalRed);
              CatRegistry.Instance.GetKmlSpecialColourNormalGreen(ref normalGreen);
              normalGreenNumber = Convert.ToInt32(normalGreen);
              CatRegistry.Instance.GetKmlSpecialColourNormalBlue(ref normalBlue);
              normalBlueNumber = Convert.ToInt32(normalBlue);

              // Alpha is fixed at FF; the channels come from the special normal settings.
              colour = "FF" + normalBlueNumber.ToString("x02") + normalGreenNumber.ToString("x02") + normalRedNumber.ToString("x02");
          }
          catch (Exception exc)
          {
              ExceptionLog.Instance.Write("KML error - an error creating a special normal colour", exc);
          }

          return colour;
      }

      private string GetSpecialHighlightColour()
      {
          string colour = "00000000";

          try
          {
              string highlightRed = string.Empty;
              string highlightGreen = string.Empty;
              string highlightBlue = string.Empty;

              int highlightRedNumber = 0;
              int highlightGreenNumber = 0;
              int highlightBlueNumber = 0;

              CatRegistry.Instance.GetKmlSpecialColourHighlightRed(ref highlightRed);
              highlightRedNumber = Convert.ToInt32(highlightRed);
              CatRegistry.Instance.GetKmlSpecialColourHighlightGreen(ref highlightGreen);
              highlightGreenNumber = Convert.ToInt32(highlightGreen);
              CatRegistry.Instance.GetKmlSpecialColourHighlightBlue(ref highlightBlue);
              highlightBlueNumber = Convert.ToInt32(highlightBlue);

              // Alpha is fixed at FF; the channels come from the special highlight settings.
              colour = "FF" + highlightBlueNumber.ToString("x02") + highlightGreenNumber.ToString("x02") + highlightRedNumber.ToString("x02");
          }
          catch (Exception exc)
          {
              ExceptionLog.Instance.Write("KML error - an error creating a special highlight colour", exc);
          }

          return colour;
      }

      /// <summary>
      /// Matches the signature of the registry getters (a ref string result with a bool return), so
      /// CreateLabelColour can take them as method groups; the bool is ignored there.
      /// </summary>
      private delegate bool ColourSetting(ref string value);

      /// <summary>
      /// Same format and failure rule as the icon colours, read from the given channel settings,
      /// with the label opacity setting (0 to 255) as alpha.
      /// </summary>
      private string CreateLabelColour(ColourSetting red, ColourSetting green, ColourSetting blue, string error)
      {
          // Returned when the opacity or any channel cannot be read or converted.
          string colour = "00000000";

          try
          {
              string opacity = string.Empty;
              string redText = string.Empty;
              string greenText = string.Empty;
              string blueText = string.Empty;

              // All four values are read before any is converted, so a read error and a conversion
              // error both end up in the same catch.
              CatRegistry.Instance.GetKmlLabelColourOpacity(ref opacity);
              red(ref redText);
              green(ref greenText);
              blue(ref blueText);

              // The alpha comes from the opacity setting instead of a fixed FF. For example,
              // opacity 128, red 255, green 255 and blue 0 give "8000ffff".
              colour = Convert.ToInt32(opacity).ToString("x02") + Convert.ToInt32(blueText).ToString("x02") + Convert.ToInt32(greenText).ToString("x02") + Convert.ToInt32(redText).ToString("x02");
          }
          catch (Exception exc)
          {
              // The caller supplies the message, so the log shows which of the three colours
              // failed.
              ExceptionLog.Instance.Write(error, exc);
          }

          return colour;
      }

      private string createLabelNormalColour()
      {
          // The label normal channel getters feed CreateLabelColour; the result is used by both
          // NormalStyle and SpecialNormalStyle.
          return CreateLabelColour(CatRegistry.Instance.GetKmlLabelColourNormalRed, CatRegistry.Instance.GetKmlLabelColourNormalGreen, CatRegistry.Instance.GetKmlLabelColourNormalBlue, "KML error - an error creating a label normal colour");
      }

      private string createLabelHighlightColour()
      {
          // Used by both highlight styles.
          return CreateLabelColour(CatRegistry.Instance.GetKmlLabelColourHighlightRed, CatRegistry.Instance.GetKmlLabelColourHighlightGreen, CatRegistry.Instance.GetKmlLabelColourHighlightBlue, "KML error - an error creating a label highlight colour");
      }

      private string createLabelLineColour()
      {
          // Used for both the LineStyle and the PolyStyle colour of the Line style.
          return CreateLabelColour(CatRegistry.Instance.GetKmlLineColourRed, CatRegistry.Instance.GetKmlLineColourGreen, CatRegistry.Instance.GetKmlLineColourBlue, "KML error - an error creating a line colour");
      }
  }
}
