using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using log4net;
using Valtenor.Geometry;

namespace Valtenor.Cartography.AutoLabelPlacement
{
	/// <summary>
	/// Places labels by simulated annealing (after Christensen, Marks and Shieber): starting from
	/// every label's ideal placement, random moves (ChangePlacementRandomly on one label) are
	/// accepted when they lower the cost, and otherwise with probability exp(-increase/T). The
	/// temperature T drops by the cooling ratio after each round of moves. The cost of a solution
	/// is the sum of its placements' values plus OverlapPenalty for each pair of visible
	/// placements whose coverages overlap.
	/// </summary>
	public class LabelPlacementSimulatedAnnealing
	{
		/// <summary>
		/// The cost of one overlapping pair; well above the cost of hiding a label, so hiding one
		/// of two colliding labels always wins.
		/// </summary>
		public const double OverlapPenalty = 100;

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly LabelPlacementProblem problem;
		private readonly double coolingRatio;
		private readonly int iterationsPerTemperature;
		private readonly Func<LabelPlacementSolution, LabelPlacementSolution, int, int, bool> stopFunc;
		private readonly TimeSpan timeLimit;

		/// <param name="problem">The labels to place.</param>
		/// <param name="coolingRatio">The factor the temperature is multiplied by after each round (0 to 1).</param>
		/// <param name="iterationsPerTemperature">The number of moves tried in each round.</param>
		/// <param name="stopFunc">Called after each round with the current solution, the best
		/// solution, the number of rounds so far and the number of rounds in a row that left the
		/// cost unchanged; returning true ends the search.</param>
		/// <param name="timeLimit">The search ends once it has run this long.</param>
		public LabelPlacementSimulatedAnnealing(
			LabelPlacementProblem problem,
			double coolingRatio,
			int iterationsPerTemperature,
			Func<LabelPlacementSolution, LabelPlacementSolution, int, int, bool> stopFunc,
			TimeSpan timeLimit)
		{
			this.problem = problem;
			this.coolingRatio = coolingRatio;
			this.iterationsPerTemperature = iterationsPerTemperature;
			this.stopFunc = stopFunc;
			this.timeLimit = timeLimit;
		}

		/// <summary>
		/// Runs the search and returns the best solution found.
		/// </summary>
		public LabelPlacementSolution Run()
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			IList<ILabel> labels = problem.Labels;
			int labelsCount = labels.Count;

			var placements = new ILabelPlacement[labelsCount];
			for (int i = 0; i < labelsCount; i++)
			{
				ILabelPlacement placement = labels[i].PlacementStrategy.PlaceLabelIdeally(labels[i]);
				placement.PlacementId = i;
				placements[i] = placement;
			}

			var grid = new CollisionGrid(placements);

			double cost = 0;
			int overlapsTwice = 0;
			for (int i = 0; i < labelsCount; i++)
			{
				cost += placements[i].PlacementValue;
				overlapsTwice += grid.CountOverlaps(i, placements[i]);
			}

			cost += OverlapPenalty * overlapsTwice / 2;

			var current = new LabelPlacementSolution(placements, cost);
			if (labelsCount == 0)
			{
				return current;
			}

			LabelPlacementSolution best = current.Clone();

			// At the start an extra overlap is accepted with probability 1/3.
			double temperature = OverlapPenalty / Math.Log(3);
			// The seed is fixed so the same map gets the same labels every time it is painted.
			var random = new Random(labelsCount);
			int coolingSteps = 0;
			int sameValueCount = 0;
			bool timeIsUp = false;

			while (!timeIsUp)
			{
				double roundStartCost = cost;

				for (int iteration = 0; iteration < iterationsPerTemperature; iteration++)
				{
					int index = random.Next(labelsCount);
					ILabelPlacement oldPlacement = placements[index];
					ILabelPlacement newPlacement = oldPlacement.ClonePlacement();
					newPlacement.ChangePlacementRandomly(random);

					double delta = newPlacement.PlacementValue - oldPlacement.PlacementValue
						+ OverlapPenalty * (grid.CountOverlaps(index, newPlacement) - grid.CountOverlaps(index, oldPlacement));

					if (delta <= 0 || random.NextDouble() < Math.Exp(-delta / temperature))
					{
						grid.Move(index, oldPlacement, newPlacement);
						cost += delta;
						current.ChangePlacement(index, newPlacement, cost);
					}

					if (stopwatch.Elapsed > timeLimit)
					{
						timeIsUp = true;
						break;
					}
				}

				coolingSteps++;
				if (Math.Abs(cost - roundStartCost) < 1e-6)
				{
					sameValueCount++;
				}
				else
				{
					sameValueCount = 0;
				}

				if (cost < best.Value)
				{
					best = current.Clone();
				}

				if (stopFunc(current, best, coolingSteps, sameValueCount))
				{
					break;
				}

				temperature *= coolingRatio;
			}

			if (log.IsDebugEnabled)
			{
				log.DebugFormat(
					CultureInfo.InvariantCulture,
					"Placed {0} labels in {1} rounds ({2} ms), cost {3}",
					labelsCount, coolingSteps, stopwatch.ElapsedMilliseconds, best.Value);
			}

			return best;
		}

		private static bool Overlap(ILabelPlacement a, ILabelPlacement b)
		{
			if (a.IsHidden || b.IsHidden || !a.PlacementMbr.IntersectsWith(b.PlacementMbr))
			{
				return false;
			}

			foreach (Bounds2 coverageA in a.Coverages)
			{
				foreach (Bounds2 coverageB in b.Coverages)
				{
					if (coverageA.IntersectsWith(coverageB))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A uniform grid over the placements' bounding boxes, so overlap tests only look at
		/// placements in the same grid cells. Hidden placements are not in the grid.
		/// </summary>
		private sealed class CollisionGrid
		{
			private readonly ILabelPlacement[] placements;
			private readonly double cellSize;
			private readonly Dictionary<long, List<int>> cells = new Dictionary<long, List<int>>();
			private readonly HashSet<int> seen = new HashSet<int>();

			public CollisionGrid(ILabelPlacement[] placements)
			{
				this.placements = placements;

				// Cells twice the average label size keep the number of labels per cell low.
				double sizeSum = 0;
				int visibleCount = 0;
				foreach (ILabelPlacement placement in placements)
				{
					if (IsInGrid(placement))
					{
						sizeSum += Math.Max(placement.PlacementMbr.DeltaX, placement.PlacementMbr.DeltaY);
						visibleCount++;
					}
				}

				cellSize = visibleCount > 0 && sizeSum > 0 ? 2 * sizeSum / visibleCount : 1;

				for (int i = 0; i < placements.Length; i++)
				{
					Add(i, placements[i]);
				}
			}

			/// <summary>
			/// The number of other labels whose current placements overlap the given placement of
			/// label index.
			/// </summary>
			public int CountOverlaps(int index, ILabelPlacement placement)
			{
				if (!IsInGrid(placement))
				{
					return 0;
				}

				int count = 0;
				seen.Clear();
				foreach (long key in CellKeys(placement.PlacementMbr))
				{
					List<int> cell;
					if (!cells.TryGetValue(key, out cell))
					{
						continue;
					}

					foreach (int other in cell)
					{
						if (other != index && seen.Add(other) && Overlap(placement, placements[other]))
						{
							count++;
						}
					}
				}

				return count;
			}

			public void Move(int index, ILabelPlacement oldPlacement, ILabelPlacement newPlacement)
			{
				if (IsInGrid(oldPlacement))
				{
					foreach (long key in CellKeys(oldPlacement.PlacementMbr))
					{
						cells[key].Remove(index);
					}
				}

				placements[index] = newPlacement;
				Add(index, newPlacement);
			}

			private static bool IsInGrid(ILabelPlacement placement)
			{
				return !placement.IsHidden && placement.PlacementMbr != null;
			}

			private void Add(int index, ILabelPlacement placement)
			{
				if (!IsInGrid(placement))
				{
					return;
				}

				foreach (long key in CellKeys(placement.PlacementMbr))
				{
					List<int> cell;
					if (!cells.TryGetValue(key, out cell))
					{
						cell = new List<int>();
						cells.Add(key, cell);
					}

					cell.Add(index);
				}
			}

			private IEnumerable<long> CellKeys(Bounds2 bounds)
			{
				long minX = (long)Math.Floor(Math.Min(bounds.MinX, bounds.MaxX) / cellSize);
				long maxX = (long)Math.Floor(Math.Max(bounds.MinX, bounds.MaxX) / cellSize);
				long minY = (long)Math.Floor(Math.Min(bounds.MinY, bounds.MaxY) / cellSize);
				long maxY = (long)Math.Floor(Math.Max(bounds.MinY, bounds.MaxY) / cellSize);
				for (long x = minX; x <= maxX; x++)
				{
					for (long y = minY; y <= maxY; y++)
					{
						yield return (x << 32) ^ (y & 0xffffffffL);
					}
				}
			}
		}
	}
}
