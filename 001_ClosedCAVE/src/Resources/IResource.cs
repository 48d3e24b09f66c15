/*
 * Declares disposable resources with an ID, type, size and content as a stream or bytes, and
 * disposable files that open and load them by ID.
 */
using System;
using System.IO;

using ClosedCAVE.Graphic.Textures;

namespace ClosedCAVE.Resources {
    public interface IResource : IDisposable {
        string ID { get; }
        ResourceType Type { get; }
        int Size { get; }
        Stream Data { get; }
        byte[] Buffer { get; }
    }



    public interface IResourceFile : IDisposable {
        void Open();
        IResource LoadResource(string pResourceID);
    }
}
