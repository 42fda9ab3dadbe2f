using System;
using System.IO;

namespace BoardUtilities
{
    /// <summary>
    /// Tells what a path or address points at.
    /// </summary>
    public static class URIValidator
    {
        public enum KindOfUri
        {
            Invalid,
            Hyperlink,
            File
        }

        /// <summary>
        /// Hyperlink for an http(s) address, File for an existing file, else Invalid.
        /// </summary>
        public static KindOfUri WhatKindOfUri(string uri)
        {
            Uri parsed;
            if (string.IsNullOrWhiteSpace(uri) || !Uri.TryCreate(uri, UriKind.Absolute, out parsed))
            {
                return KindOfUri.Invalid;
            }
            if (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps)
            {
                return KindOfUri.Hyperlink;
            }
            return parsed.IsFile && File.Exists(parsed.LocalPath) ? KindOfUri.File : KindOfUri.Invalid;
        }
    }
}
