/*
 * Converts diagnosis files, incidents and notes between domain models and database DTOs in both
 * directions. Incidents and notes need the owning file's id when mapped to DTOs. A list of note
 * DTOs maps back to a single NoteModel, and incoming documents also need the current user
 * settings.
 */
using System.Collections.Generic;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Database.DTO;

namespace PdfCenter.ApplicationServices
{
    public interface IFileRepositoryMapper
    {
        DiagnosisFile FromDomain(BaseFileModel baseFileModel);

        List<Incident> FromDomain(List<IncidentModel> incidentModels, int diagnosisFileId);

        List<Note> FromDomain(NoteModel noteModel, int diagnosisFileId);

        DiagnosisFile FromDomain(IncomingDocumentModel incomingDocumentModel, UserSettingsModel currentSettings);

        BaseFileModel FromDto(DiagnosisFile diagnosisFile);

        List<IncidentModel> FromDto(List<Incident> incidents);

        NoteModel FromDto(List<Note> notes);
    }
}
