/*
 * Defines the XML shape of the flags file: an ApplicationFlags root with one element per boolean,
 * plus an optional migration element that carries its migration type as a type attribute.
 */
using System;
using System.Xml.Serialization;

namespace PdfCenter.Infrastructure.FS.ApplicationFlags
{
    [Serializable]
    [XmlRoot(ElementName = "ApplicationFlags")]
    public class ApplicationFlags
    {
        public bool DefaultPaperPrinterMissingAlreadyShown { get; set; }
        public bool IsChangeFinDeleteDocumentChecked { get; set; }
        public bool IsChangeFinSaveDocumentChecked { get; set; }
        public MigrationInfo MigrationInfo { get; set; }
        public bool SettingsNoticed { get; set; }
    }

    /// <summary>
    /// XmlRoot applies only when MigrationInfo is serialized on its own. Nested in
    /// ApplicationFlags, the element takes the property name MigrationInfo.
    /// </summary>
    [XmlRoot(ElementName = "MigrationInfoAlreadyShown")]
    public class MigrationInfo
    {
        public bool InfoAlreadyShown { get; set; }

        /// <summary>
        /// Serialized as an attribute on the migration element rather than as a child element.
        /// </summary>
        [XmlAttribute(AttributeName = "type")] public UserSettingsMigrationType Type { get; set; }
    }
}
