/*
 * Exports the grid's selected rows to a KML file and reads the file back with XPath in the KML 2.2
 * namespace. The tests check the placemarks, the route line and the styles the file holds.
 * Settings are written to the registry before Export runs, and the form reads them while it writes
 * the file. Points gathers the coordinates of every line string except the one styled Yellow. It
 * yields one entry per exported placemark, so its length is the placemark count.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CatCommon.CatRegistry;
using Xunit;

namespace CatDataCollector.Tests
{
    public class ExportTests : SampleData
    {
        /// <summary>
        /// Set by each Export call; Points and Colour use it, so Export must run before either.
        /// </summary>
        private XmlNamespaceManager names;

        /// <summary>
        /// Exports every row of the grid, as after selecting them all and choosing a file.
        /// </summary>
        private XmlDocument Export()
        {
            CatDataForm form = Start();
            // Output writes only selected rows, so every row is selected first.
            Field<DataGridView>(form, "dataGrid").SelectAll();
            string file = Path.Combine(Folder, "out.kml");
            // The private file name field is set directly in place of choosing a file in a dialog.
            Set(form, "exportFileName", file);

            form.Output();

            XmlDocument kml = new XmlDocument();
            kml.Load(file);
            names = new XmlNamespaceManager(kml.NameTable);
            names.AddNamespace("k", "http://www.opengis.net/kml/2.2");
            return kml;
        }

        private string[] Points(XmlDocument kml)
        {
            // Each placemark's own line string, skipping the Yellow one that carries the whole
            // route.
            return kml.SelectNodes("//k:Placemark[k:styleUrl != '#Yellow']/k:LineString/k:coordinates", names).Cast<XmlNode>().Select(node => node.InnerText).ToArray();
        }

        private string Colour(XmlDocument kml, string path)
        {
            // SelectSingleNode gives null when the path matches nothing; reading InnerText then
            // throws and fails the test.
            return kml.SelectSingleNode(path, names).InnerText;
        }

        [Fact]
        public void SelectedRowsWithAGpsFixBecomePlacemarksOnARoute()
        {
            XmlDocument kml = Export();

            // Six of the nine rows have the fix named GPS; the others have none or DGPS. Labels are
            // the date and time by default.
            string[] points = Points(kml);
            Assert.Equal(6, points.Length);
            // Coordinates are written as longitude, latitude and a third value, here 35.
            Assert.Equal("-0.141234,51.501234,35", points[0]);
            Assert.Equal("-0.141234", kml.SelectSingleNode("//k:Point/k:longitude", names).InnerText);
            Assert.Equal("51.501234", kml.SelectSingleNode("//k:Point/k:latitude", names).InnerText);
            Assert.Equal(4, kml.SelectNodes("//k:Style[k:IconStyle]", names).Count);
            Assert.Equal(2, kml.SelectNodes("//k:StyleMap", names).Count);
            // The Yellow route line holds every placemark's point in order, each followed by a
            // newline.
            Assert.Equal(string.Join("", points.Select(point => point + System.Environment.NewLine)),
                Colour(kml, "//k:Placemark[k:styleUrl = '#Yellow']/k:LineString/k:coordinates"));
            Assert.Equal("11/02/2026 00:00:00,08:15:00", kml.SelectSingleNode("//k:Placemark/k:name", names).InnerText);
        }

        [Theory]
        [InlineData("50s", "2", "0", "99", 3)]
        [InlineData("50s", "1", "10", "99", 2)]
        [InlineData("50s", "1", "0", "2", 4)]
        [InlineData("GPS", "3", "0", "99", 2)]
        [InlineData("None", "2", "10", "1", 6)]
        public void DataLogFilterThinsBySampleSatellitesAndPrecision(string special, string sample, string satellites, string precision, int placemarks)
        {
            // Each case writes all five filter settings, and SampleData clears the registry per
            // test, so no case depends on another.
            CatRegistry.Instance.SetValue("KmlFilterDataLogs", "True");
            CatRegistry.Instance.SetValue("KmlSpecialField", special);
            CatRegistry.Instance.SetValue("KmlFilterSample", sample);
            CatRegistry.Instance.SetValue("KmlFilterSatellites", satellites);
            CatRegistry.Instance.SetValue("KmlFilterPrecision", precision);

            // Unfiltered, six placemarks are exported, so each count shows how many the case's
            // settings remove; "None" with 10 satellites and precision 1 keeps all six.
            Assert.Equal(placemarks, Points(Export()).Length);
        }

        [Fact]
        public void LowSpecialFieldHighlightsEveryUnmatchedRowAndNoLineWhenItIsOff()
        {
            CatRegistry.Instance.SetValue("KmlSpecialField", "Low");
            CatRegistry.Instance.SetValue("KmlDisplayLine", "False");

            XmlDocument kml = Export();

            // With the Low special field, each of the six exported placemarks takes the Red style.
            Assert.Equal(6, kml.SelectNodes("//k:Placemark[k:styleUrl = '#Red']", names).Count);
            // With the line off, neither the Yellow route placemark nor the Line style is written.
            Assert.Empty(kml.SelectNodes("//k:Placemark[k:styleUrl = '#Yellow'] | //k:Style[@id = 'Line']", names).Cast<XmlNode>());
        }

        [Fact]
        public void ColoursAreAlphaBlueGreenRedAndTransparentWhenASettingIsBad()
        {
            CatRegistry.Instance.SetValue("KmlLabelColourOpacity", "128");
            CatRegistry.Instance.SetValue("KmlLabelColourNormalRed", "255");
            CatRegistry.Instance.SetValue("KmlLabelColourNormalGreen", "128");
            CatRegistry.Instance.SetValue("KmlLabelColourNormalBlue", "0");
            CatRegistry.Instance.SetValue("KmlIconColourHighlightBlue", "blue");

            XmlDocument kml = Export();

            // Opacity 128 is hex 80; blue 0, green 128 and red 255 become 00, 80 and ff. That
            // makes 800080ff in alpha, blue, green, red order.
            Assert.Equal("800080ff", Colour(kml, "//k:Style[@id = 'NormalStyle']/k:LabelStyle/k:color"));
            Assert.Equal("8000ffff", Colour(kml, "//k:Style[@id = 'HighlightStyle']/k:LabelStyle/k:color"));
            Assert.Equal("8000ffff", Colour(kml, "//k:Style[@id = 'Line']/k:LineStyle/k:color"));
            Assert.Equal("FF00ff00", Colour(kml, "//k:Style[@id = 'NormalStyle']/k:IconStyle/k:color"));
            // The unreadable blue value "blue" makes the whole highlight icon colour 00000000,
            // fully transparent, not just its blue part.
            Assert.Equal("00000000", Colour(kml, "//k:Style[@id = 'HighlightStyle']/k:IconStyle/k:color"));
        }
    }
}
