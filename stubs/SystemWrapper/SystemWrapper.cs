// Stand-in for the SystemWrapper / SystemInterface library, which no registry serves:
// the interfaces and wrappers with only the members this project calls, doing the real System.IO work.
using System;
using System.IO;
using SystemInterface.IO;

namespace SystemInterface
{
    /// <summary>
    /// Only Now is declared here, and no class in this file implements it, while the SystemWrapper
    /// library's IDateTime also has members such as UtcNow and Today and is implemented there by
    /// DateTimeWrap.
    /// </summary>
    public interface IDateTime
    {
        DateTime Now { get; }
    }
}

namespace SystemInterface.IO
{
    public interface IFile
    {
        void Copy(string sourceFileName, string destFileName);
        void Copy(string sourceFileName, string destFileName, bool overwrite);
        void Delete(string path);
        void Move(string sourceFileName, string destFileName);
        bool Exists(string path);
        void WriteAllText(string path, string contents);
        string ReadAllText(string path);
        byte[] ReadAllBytes(string path);
    }

    public interface IPath
    {
        string GetDirectoryName(string path);
        string GetFileNameWithoutExtension(string path);
    }

    public interface IDirectory
    {
        string GetCurrentDirectory();
        void SetCurrentDirectory(string path);
    }
}

namespace SystemWrapper.IO
{
    public class FileWrap : IFile
    {
        public void Copy(string sourceFileName, string destFileName) => File.Copy(sourceFileName, destFileName);
        public void Copy(string sourceFileName, string destFileName, bool overwrite) => File.Copy(sourceFileName, destFileName, overwrite);
        public void Delete(string path) => File.Delete(path);
        public void Move(string sourceFileName, string destFileName) => File.Move(sourceFileName, destFileName);
        public bool Exists(string path) => File.Exists(path);
        public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);
        public string ReadAllText(string path) => File.ReadAllText(path);
        public byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);
    }

    public class PathWrap : IPath
    {
        public string GetDirectoryName(string path) => Path.GetDirectoryName(path);
        public string GetFileNameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);
    }

    public class DirectoryWrap : IDirectory
    {
        public string GetCurrentDirectory() => Directory.GetCurrentDirectory();
        public void SetCurrentDirectory(string path) => Directory.SetCurrentDirectory(path);
    }
}
