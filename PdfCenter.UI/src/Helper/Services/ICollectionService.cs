using System;
using System.Collections.ObjectModel;
using System.Windows;
using PdfCenter.Domain;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.Helper.Services
{
    /// <summary>
    /// Service-Schnittstelle für das Erstellen und Modifizieren von Sammelvorgängen.
    /// </summary>
    public interface ICollectionService
    {
        /// <summary>
        /// Event, das beim Erstellen eines Mehrfach-Sammel-Vorgangs ausgelöst wird.
        /// </summary>
        event Action<string> MultiDocumentCreatedEvent;

        /// <summary>
        /// Löscht den angegebenen Sammel-Vorgang.
        /// </summary>
        /// <param name="collection">Zu löschender Sammel-Vorgang.</param>
        /// <param name="viewModelProxy">Proxy des MainViewModel, um benötigte UI-Operationen auszuführen.</param>
        void DeleteCollection(CollectionViewModel collection, IMainViewModelProxy viewModelProxy);

        /// <summary>
        /// Löscht den angegebenen Sammel-Vorgang aus der Tablette und entfernt ihn nur aus dem Repository von PDF Center.
        /// Wenn der Vorgang an der XC-UPLINK hochgeladen wurde, wird dieser nicht von dort gelöscht.
        /// </summary>
        /// <param name="collection">Zu löschender Sammel-Vorgang.</param>
        void DeleteCollectionRepository(CollectionViewModel collection);

        /// <summary>
        /// Scannt das Tablet-interene Speichermedium nach gespeicherten Vorgängen und generiert die Sammel-Vorgänge
        /// für diese.
        /// </summary>
        /// <param name="internalStorageCollectionsPath">Pfad, in dem die Vorgänge gespeichert sind.</param>
        /// <param name="receivedDocuments">
        /// Vorgänge, deren Bearbeitung gerade stattfindet, das heißt, bei denen das Speichern von der
        /// Ursprungs-Anwendung aus durchgeführt wird.
        /// </param>
        /// <returns>Collection der wiederhergestellten Sammel-Vorgänge.</returns>
        ObservableCollection<CollectionViewModel> GetCollections(string internalStorageCollectionsPath,
            System.Collections.Generic.IEnumerable<BaseFileViewModel> receivedDocuments);

        /// <summary>
        /// Finalsiert (archiviert) den angegebenen Sammel-Vorgang.
        /// </summary>
        /// <param name="collection">Zu finalisierender Sammel-Vorgang.</param>
        /// <param name="outputDocumentPath">Pfad der Ausgabe-Datei im Repository, in der das Final-PDF dieses Vorgangs liegen soll.</param>
        /// <returns>Objekt mit Informationen über den Erfolg der Operation.</returns>
        OperationResultProxy<bool> FinalizeCollection(CollectionViewModel collection, string outputDocumentPath);

        /// <summary>
        /// Aktualisiert den angegeben Sammel-Vorgang im Repository von PDF Center.
        /// </summary>
        /// <param name="collection">Sammel-Vorgang, dessen Inhalt im Repository aktualisiert werden soll.</param>
        /// <param name="fullQualifiedFileName">Pfad zu der Dateit, um deren Reihenfolge-Informationen zu aktualisieren.</param>
        void UpdateCollectionRepository(
            ObservableCollection<BaseFileViewModel> collection,
            string fullQualifiedFileName);

        /// <summary>
        /// Aktualisiert die Metadaten des angegeben Sammel-Vorgang im Repository von PDF Center.
        ///  Dies sind die Vorgangs-Informationen, die User-Kommentare und die Session-Notizen.
        /// </summary>
        /// <param name="collection">Die Metadaten des Sammel-Vorgangs, die im Repository aktualisiert werden sollen.</param>
        void UpdateCollectionAttributesRepository(CollectionViewModel collection);

        /// <summary>
        /// Schließt den angegebenen Sammel-Vorgang.
        /// </summary>
        /// <param name="collection">Zu schließender Sammel-Vorgang.</param>
        /// <param name="targetFolder">Ausgabe-Ordner, auf den der Inhalt des Kollektions-Vorgangs geschrieben wird.</param>
        void CloseCollection(CollectionViewModel collection, string targetFolder);
    }
}
