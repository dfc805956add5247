/*
 * Defines three ImageBase kinds that differ in where the Uri and the file name come from.
 * AttachmentImage asks IUriBuilderService for the Uri and names the file after its Id.
 * NewsPicImage uses its URL for both. UrlImage builds the Uri from its URL and the file name from
 * the URL's CalculateHash result.
 */
using System;
using PelriFen.Core.Interfaces.Service;
using CommonServiceLocator;
using PelriFen.Core.ExtensionMethods;

namespace PelriFen.Core.Model.Images
{
    public class AttachmentImage : ImageBase
    {
        private readonly IUriBuilderService _uriBuilder;

        public AttachmentImage(string id)
        {
            Id = id;
            // Resolved through ServiceLocator.Current at construction, so the locator must be
            // configured before any AttachmentImage is created.
            _uriBuilder = ServiceLocator.Current.GetInstance<IUriBuilderService>();
        }

        public override Uri GetImageUri()
        {
            return _uriBuilder.GetAttchementUri(Id);
        }

        public override string GetFileName()
        {
            // Example: Id "42" gives "42.jpg".
            return $"{Id}.jpg";
        }
    }

    public class NewsPicImage : ImageBase
    {
        private readonly string _url;

        public NewsPicImage(string id, string url)
        {
            Id = id;
            _url = url;
        }

        public override Uri GetImageUri()
        {
            return new Uri(_url);
        }

        public override string GetFileName()
        {
            // Returns the text after the last path separator; for example, "pics/a.png" gives
            // "a.png".
            return System.IO.Path.GetFileName(_url);
        }
    }

    public class UrlImage: ImageBase
    {
        private string _fileName;
        private readonly string _url;

        public UrlImage(string id, string url)
        {
            Id = id;
            _url = url;
            // Computed once in the constructor, so GetFileName returns the same string on every
            // call.
            _fileName = $"{url.CalculateHash()}.jpg";
        }

        public override Uri GetImageUri()
        {
            return new Uri(_url);
        }

        public override string GetFileName()
        {
            return _fileName;
        }
    }
}
