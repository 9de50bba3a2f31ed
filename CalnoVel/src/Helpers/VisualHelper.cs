/*
 * Searches the WPF visual tree in either direction for the nearest element of a requested type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalnoVel.Helpers
{
    public static class VisualHelper
    {
        /// <summary>
        /// Breadth-first search for the first child of the given type
        /// </summary>
        public static T FindChildOfType<T>(DependencyObject root) where T : DependencyObject
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);

            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                if (current == null)
                {
                    continue;
                }

                // Children are scanned from the last index to the first, and each is tested when
                // its parent is expanded. The root itself is never returned, and among siblings
                // the higher-indexed match wins.
                for (int i = VisualTreeHelper.GetChildrenCount(current) - 1; i >= 0; i--)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    T typedChild = child as T;
                    if (typedChild != null)
                    {
                        return typedChild;
                    }
                    queue.Enqueue(child);
                }
            }

            // No descendant of type T, or a null root, gives null.
            return default(T);
        }

        /// <summary>
        /// Walks up the visual tree to the first parent of the given type
        /// </summary>
        public static T FindParentOfType<T>(DependencyObject root) where T : DependencyObject
        {
            // The root itself is tested first. Walking stops at a Run because
            // VisualTreeHelper.GetParent throws for non-Visual elements such as text runs; in that
            // case null comes back unless T matches Run.
            while (root != null && !(root is Run) && !(root is T))
            {
                root = VisualTreeHelper.GetParent(root);
            }

            return root as T;
        }
    }
}
