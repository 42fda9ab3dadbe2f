/*
 * Carries a user notification's text and icon kind, localizing the text unless told not to, and
 * maps the icon kind to an image name.
 */
using BoardUtilities.Globalization;

namespace BoardClientLibrary
{
	public class Notification
	{
		public string Message { get; set; }
		public BoardMessageBoxImageEnum NotificationType { get; set; }

		public Notification(string message) : this(message, BoardMessageBoxImageEnum.Information) { }
		public Notification(string message, bool doLocalize) : this(message, BoardMessageBoxImageEnum.Information, doLocalize) { }
		public Notification(string message, BoardMessageBoxImageEnum notificationType) : this(message, notificationType, true) { }

		/// <summary>
		/// The shorter constructors all chain here, defaulting the type to Information and
		/// localization to true.
		/// </summary>
		public Notification(string message, BoardMessageBoxImageEnum notificationType, bool doLocalize)
		{
			NotificationType = notificationType;
			
			if (doLocalize)
				Message = Localize.Me(message);
			else
				Message = message;
		}

		public string GetImageFileName()
		{
			// None shares Information's image, and any enum value not listed falls back to
			// "Remember".
			switch (NotificationType) 
			{
				case BoardMessageBoxImageEnum.None:
				case BoardMessageBoxImageEnum.Information:
					return "Info";
					
				case BoardMessageBoxImageEnum.Error:
					return "NoAccess";

				case BoardMessageBoxImageEnum.Question:
					return "Help";

				default:
					return "Remember";
			}
		}
	}
}
