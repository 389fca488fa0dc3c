using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg
{
    public class SvgDocumentOptimizer : ISvgDocumentOptimizer
    {
        public void OptimizeSvgDocument(ISvgDocument doc)
        {
            OptimizeElement(doc.RootElement);
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void OptimizeElement(ISvgElement element)
        {
            // Leaf elements have nothing to pull up, so only containers are processed.
            if (element is ISvgElementContainer)
            {
                OptimizeContainer((ISvgElementContainer)element);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void OptimizeContainer(ISvgElementContainer container)
        {
            if (container == null) return;
            
            // Step 1) Process all the child containers
            foreach (var child in container.Children)
            {
                OptimizeElement(child);
            }

            // Step 2) Find all the properties this container's children have in common.
            //
            // ... but only if we're not in a <def> element. Properties in def elements (I think) do not
            // inherit their properties (e.g. if you set the color to blue on all children in a <defs> element,
            // they are still black).
            if (container is ISvgDefsElement)
            {
                // We're in a <defs> element
                return;
            }

            ICssStyleDeclaration commonProps = null;  
            foreach (var child in container.Children)
            {
                // A single unstylable or unstyled child ends the work for this container, since a
                // property can only move up if every child carries it.
                if (!(child is ISvgStylable))
                {
                    return; // Not all children are stylable
                }

                var _style = ((ISvgStylable)child).Style;
                if (_style == null)
                {
                    // Not all children have a style
                    return;
                }

                if (commonProps == null)
                    commonProps = (ICssStyleDeclaration) _style.CloneDeep();
                else
                    commonProps = commonProps.IntersectWith(_style);
    
                // Optimization: if the intersection set already empty, so there's no need to look up
                // further
                if (commonProps.IsEmpty)
                    return;
            }

            // We have to have common props to continue optimizing
            if (commonProps == null)
                return;

            // Step 3) Make sure the container has a style, and if it already has one, drop the
            // common properties that conflict with the container's own properties
            var containerStylable = (ISvgStylable) container;
            // Step 3 casts the container to ISvgStylable; a container that does not implement it
            // throws here.
            if (containerStylable.Style == null)
            {
                containerStylable.Style = new CssStyleDeclaration();
            }
            else
            {
                // Remove the properties from the common set that are conflicting with the container
                RemoveConflictingProperties(commonProps, containerStylable.Style);
                if (commonProps == null)
                    return;
            }

            // Step 4) Remove the property from the childrens style, if present
            foreach (var child in container.Children)
            {
                var childStylable = (ISvgStylable)child;

                // Every child is known to have a style, as the loop in Step 2 returned early
                // otherwise.
                foreach (var _commonProp in commonProps.EnumerateProperties())
                {
                    childStylable.Style.RemoveProperty(_commonProp.Key);
                }
            }

            // Step 5) Set the properties to the container
            foreach (var _commonProp in commonProps.EnumerateProperties())
            {
                // After Step 3, a common value only replaces an equal value on the container, so
                // the container's own values are never overwritten.
                containerStylable.Style.SetProperty(_commonProp.Key, _commonProp.Value);
            }
        }

        /// <summary>
        /// Remove any property key from <paramref name="fromStyle"/> if it is set to a different value in
        /// <paramref name="conflictWith"/>. If it is set to the same value, keep it in <paramref name="fromStyle"/>.
        /// </summary>
        private static void RemoveConflictingProperties(ICssStyleDeclaration fromStyle, ICssStyleDeclaration conflictWith)
        {
            foreach (var curProp in conflictWith.EnumerateProperties())
            {
                // A value kept in both styles with the same text is left alone. The comparison
                // uses the static type of the property values.
                if (fromStyle.HasProperty(curProp.Key) && fromStyle.GetProperty(curProp.Key) != curProp.Value)
                {
                    fromStyle.RemoveProperty(curProp.Key);
                }
            }
        }
    }
}
