// Stand-in for Actipro's ActiproSoftware.Windows.DocumentManagement.DocumentReference.
using System;

namespace ActiproSoftware.Windows.DocumentManagement
{
    /// <summary>
    /// A reference to a document (a recent document entry): its location and free data.
    /// </summary>
    public class DocumentReference
    {
        public Uri Location { get; set; }

        public object Tag { get; set; }
    }
}
