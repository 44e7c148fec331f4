/*
 * Note with content, an update time and an id, each changed only through its methods.
 */
using System;

namespace PdfCenter.Domain.Model;

public class NoteModel
{
  /// <summary>
  /// Omitting id leaves it at 0 until UpdateId sets it.
  /// </summary>
  public NoteModel(string content, DateTime updatedAt, int id = 0)
  {
    Content = content;
    UpdatedAt = updatedAt;
    Id = id;
  }

  public string Content { get; private set; }
  public int Id { get; private set; }
  public DateTime UpdatedAt { get; private set; }

  public void Update(string content)
  {
    this.Content = content;
    // Stamps local time, not UTC, on every content change.
    this.UpdatedAt = DateTime.Now;
  }

  public void UpdateId(int noteId)
  {
    this.Id = noteId;
  }
}
