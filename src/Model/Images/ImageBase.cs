/*
 * Abstract image with an Id; subclasses supply the source Uri and the file name.
 */
using System;

namespace PelriFen.Core.Model.Images
{
    public abstract class ImageBase
    {
        public string Id { get; set; }

        public abstract Uri GetImageUri();

        public abstract string GetFileName();
    }
}
