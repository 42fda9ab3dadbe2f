/*
 * Gathers, depth-first through the WPF logical tree, every element that is both a UIElement and an
 * ICoordinateControl, each parent before its descendants.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BoardClientLibrary
{
    public static class ContainerExtensions
    {
        /// <summary>
        /// The containers among the controls and inside them, at any depth.
        /// </summary>
        public static List<UIElement> GetAllContainers(this IEnumerable children)
        {
            var containers = new List<UIElement>();
            // Items that are not DependencyObjects, such as plain strings, are skipped.
            foreach (var child in children.OfType<DependencyObject>())
            {
                if (child is ICoordinateControl && child is UIElement)
                {
                    containers.Add((UIElement)child);
                }
                // The recursion also enters containers, so nested containers are listed too.
                containers.AddRange(LogicalTreeHelper.GetChildren(child).GetAllContainers());
            }
            return containers;
        }
    }
}
