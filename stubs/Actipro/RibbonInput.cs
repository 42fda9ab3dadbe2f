// Stand-in for Actipro's ActiproSoftware.Windows.Controls.Ribbon.Input: RibbonCommand, RibbonCommandUIProvider
// and RibbonCommandUIManager.
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Ribbon.Input
{
    /// <summary>
    /// What the ribbon shows for a command: label, large and small images, screen tip. The library reads none of them back.
    /// </summary>
    public class RibbonCommandUIProvider
    {
        public RibbonCommandUIProvider(string label, string imageSourceLargeUri, string imageSourceSmallUri, string screenTipDescription)
        {
        }
    }

    /// <summary>
    /// A routed command that carries its screen tip and a free Tag; the ribbon label and images given to it are not kept.
    /// </summary>
    public class RibbonCommand : RoutedCommand
    {
        public RibbonCommand(string name, Type ownerType)
            : base(name, ownerType)
        {
        }

        /// <summary>
        /// The label is dropped, unlike Actipro's RibbonCommand, which keeps it.
        /// </summary>
        public RibbonCommand(string name, Type ownerType, string label)
            : base(name, ownerType)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label, string imageSourceLargeUri, string imageSourceSmallUri)
            : base(name, ownerType)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label, string imageSourceLargeUri, string imageSourceSmallUri, string screenTipDescription)
            : base(name, ownerType)
        {
            ScreenTipDescription = screenTipDescription;
        }

        public RibbonCommand(string name, Type ownerType, string label, ImageSource imageSourceLarge, ImageSource imageSourceSmall)
            : base(name, ownerType)
        {
        }

        public RibbonCommand(string name, Type ownerType, string label, ImageSource imageSourceLarge, ImageSource imageSourceSmall, string screenTipDescription)
            : base(name, ownerType)
        {
            ScreenTipDescription = screenTipDescription;
        }

        public string ScreenTipDescription { get; set; }

        /// <summary>
        /// Free data; a handler may leave its result here.
        /// </summary>
        public object Tag { get; set; }
    }

    /// <summary>
    /// Keeps the ribbon UI of commands that are not RibbonCommands (the built-in WPF commands); the library reads none back.
    /// </summary>
    public static class RibbonCommandUIManager
    {
        /// <summary>
        /// The provider is dropped, unlike Actipro, which keeps it for the command.
        /// </summary>
        public static void Register(ICommand command, RibbonCommandUIProvider provider)
        {
        }
    }
}
