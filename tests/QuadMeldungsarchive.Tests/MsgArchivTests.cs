// Under Mono no WPF type loads, so these go through the plug-in's classes that hold none.
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace hs_client_quad_meldungsarchive.Tests
{
    public class MsgArchivTests
    {
        [Fact]
        public void MessageDateIsParsed()
        {
            // The date is in yyyyMMddHHmmss form: 20261211075930 splits into 2026-12-11 07:59:30.
            CMsgItem item = new CMsgItem("Tür offen", "20261211075930");
            Assert.Equal(new DateTime(2026, 12, 11, 7, 59, 30), item.myPubDate);
            Assert.Equal("Tür offen", item.myTitle);
        }

        [Fact]
        public void MalformedDateLeavesMinValueAndKeepsText()
        {
            // A seven-character date can't match that pattern, so the date stays DateTime.MinValue
            // while the text is still kept.
            CMsgItem item = new CMsgItem("Alarm", "2026-12");
            Assert.Equal(DateTime.MinValue, item.myPubDate);
            Assert.Equal("Alarm", item.myTitle);
        }

        [Fact]
        public void ProjectDataIsReadAndTitleListIsEmptyBeforeReload()
        {
            XmlReader xml = XmlReader.Create(new StringReader("<msgarchiv id=\"3\" archid=\"12\" title=\"Alarme\" icon=\"bell\"/>"));
            // MoveToContent puts the reader on the msgarchiv element, whose attributes
            // onProjectData reads.
            xml.MoveToContent();
            // The test passes null to the constructor, so only project parsing is exercised.
            CMsgArchiv archiv = new CMsgArchiv(null);
            archiv.onProjectData(xml);
            Assert.Equal(3, archiv.myId);
            Assert.Equal(12, archiv.archiveID);
            Assert.Equal("Alarme", archiv.myTitel);
            Assert.Equal("bell", archiv.myIcon);
            // With only project data read, getTitleList returns nothing.
            Assert.Empty(archiv.getTitleList());
        }
    }
}
