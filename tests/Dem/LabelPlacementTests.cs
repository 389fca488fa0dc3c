/*
 * Tests the simulated-annealing label placer on two kinds of labels. The first test uses BoxLabel,
 * a label that is its own placement strategy and whose BoxPlacement can only flip between shown
 * and hidden, so the solver must weigh hiding cost against overlap. The second test fetches a text
 * formatter factory from the test chest, builds a PlaceLabelPlacementStrategy with a font size,
 * and checks that a single town label comes out shown with a name box of positive width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Karta.MapLabeling.AutoLabelPlacement;
using Karta.Painting;
using Tests.Karta;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Xunit;

namespace Tests.Dem
{
    [Collection(DataServicesChest.CollectionName)]
    public class LabelPlacementTests
    {
        /// <summary>
        /// A label with one fixed box that may only be shown or hidden; hiding it costs 1.
        /// </summary>
        private class BoxLabel : ILabel, ILabelPlacementStrategy
        {
            public BoxLabel(object owner, Bounds2 box)
            {
                Owner = owner;
                Box = box;
            }

            public object Owner { get; private set; }
            public Bounds2 Box { get; private set; }

            public ILabelPlacementStrategy PlacementStrategy
            {
                // The label serves as its own strategy, so the solver reaches PlaceLabelIdeally
                // through this property.
                get { return this; }
            }

            public ILabelPlacement PlaceLabelIdeally(ILabel label)
            {
                // The ideal placement starts shown; the cast assumes the label passed in is a
                // BoxLabel.
                return new BoxPlacement((BoxLabel)label, false);
            }

            public void Dispose()
            {
                Box = null;
            }
        }

        private class BoxPlacement : ILabelPlacement
        {
            private readonly BoxLabel label;

            public BoxPlacement(BoxLabel label, bool isHidden)
            {
                this.label = label;
                IsHidden = isHidden;
            }

            public int PlacementId { get; set; }
            public ILabel Label { get { return label; } }
            public bool IsHidden { get; private set; }
            /// <summary>
            /// A new list on each call, holding just the fixed box, so the whole label counts as
            /// one area.
            /// </summary>
            public IList<Bounds2> Coverages { get { return new List<Bounds2> { label.Box }; } }
            public Bounds2 PlacementMbr { get { return label.Box; } }
            public float PlacementValue { get { return IsHidden ? 1 : 0; } }

            public void ChangePlacementRandomly(Random rnd)
            {
                // The only random move flips visibility, so each label has exactly two states to
                // search.
                IsHidden = !IsHidden;
            }

            public ILabelPlacement ClonePlacement()
            {
                // Copies the id and the hidden state so the clone scores the same; both share the
                // label.
                return new BoxPlacement(label, IsHidden) { PlacementId = PlacementId };
            }

            public void Hide()
            {
                IsHidden = true;
            }

            public void Show()
            {
                IsHidden = false;
            }
        }

        [Fact]
        public void OfTwoOverlappingLabelsOnlyOneIsShown()
        {
            // The three owners are plain objects because the solution looks labels up by owner
            // reference.
            object first = new object(), second = new object(), lonely = new object();
            var problem = new LabelPlacementProblem();
            problem.AddLabel(new BoxLabel(first, new Bounds2(0, 0, 10, 5)));
            problem.AddLabel(new BoxLabel(second, new Bounds2(6, 2, 16, 7)));
            problem.AddLabel(new BoxLabel(lonely, new Bounds2(100, 100, 110, 105)));

            // The parameters MapPainter uses for a full-quality render.
            LabelPlacementSolution solution = new LabelPlacementSimulatedAnnealing(
                problem, 0.85, problem.LabelsCount * 10,
                (current, best, coolingSteps, sameValueCount) => sameValueCount >= 4 || coolingSteps >= 350,
                TimeSpan.FromSeconds(10)).Run();

            bool firstShown = !solution.EnumerateLabelsForMapElement(first).Single().IsHidden;
            bool secondShown = !solution.EnumerateLabelsForMapElement(second).Single().IsHidden;
            // XOR passes only when exactly one of the overlapping pair is shown; both shown or
            // both hidden fails.
            Assert.True(firstShown ^ secondShown);
            // The lonely box overlaps nothing, so it is expected to stay shown.
            Assert.False(solution.EnumerateLabelsForMapElement(lonely).Single().IsHidden);
        }

        [Fact]
        public void PlaceLabelIsPlacedWithItsIconAndName()
        {
            using (var chest = DataServicesChest.Create())
            {
                // The chest is disposed at the end of the using block, after the run.
                var strategy = new PlaceLabelPlacementStrategy(chest.Fetch<ITextFormatterFactory>().Instance);
                var style = new PaintStyling();
                style.Set("font-size", 10f);
                strategy.SetStyling(style, 100, 8, 6, 6);
                object town = new object();
                var problem = new LabelPlacementProblem();
                problem.AddLabel(new PlaceLabel(town, "Kranj", new PointF2(50, 50), strategy));

                // Stops after 10 cooling steps, whatever the current or best value.
                LabelPlacementSolution solution = new LabelPlacementSimulatedAnnealing(
                    problem, 0.85, 10, (current, best, coolingSteps, sameValueCount) => coolingSteps >= 10, TimeSpan.FromSeconds(10)).Run();

                // The cast expects the place strategy to produce a PlaceLabelPlacement.
                var placement = (PlaceLabelPlacement)solution.EnumerateLabelsForMapElement(town).Single();
                Assert.False(placement.IsHidden);
                // A positive width shows the name text got a box of its own.
                Assert.True(placement.NameLabelMbr.DeltaX > 0);
            }
        }
    }
}
