/*
 * Base class for layers styled by a rendering ruleset. It keeps a subscription to the current
 * ruleset's RulesUpdated event and turns each such event into a layer update. SetRules swaps
 * rulesets, RemoveRules detaches, and CopyToClone gives each clone the result of the ruleset's
 * Clone().
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Karta.RenderingRules;

namespace Karta.DataSources
{
  [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
  public abstract class RulesDrivenMapDataLayerBase : MapDataLayerBase, IRulesDrivenMapDataLayer
  {
    private IRenderingRuleset rules;

    #region Implementation of IRulesDrivenMapDataLayer

    public override bool IsRulesDriven
    {
      get { return true; }
    }

    public virtual IRenderingRuleset Rules
    {
      get { return this.rules; }
      protected set { this.rules = value; }
    }

    public override void SetRules(IRenderingRuleset rules)
    {
      if (rules == null) throw new ArgumentNullException("rules");
      // Null is rejected up front. An update is raised only when an existing ruleset is replaced,
      // not on the first assignment.
      var raiseEvent = false;
      if (this.rules != null)
      {
        this.rules.RulesUpdated -= this.OnRulesUpdated;
        raiseEvent = true;
      }

      this.rules = rules;
      this.rules.RulesUpdated += this.OnRulesUpdated;

      if (raiseEvent)
      {
        this.InvokeMapDataLayerUpdated();
      }
    }
    #endregion

    protected override void CopyToClone(MapDataLayerBase clone)
    {
      base.CopyToClone(clone);
      // Assigned to the field directly, bypassing SetRules, and only when this layer has rules.
      if (this.rules != null) ((RulesDrivenMapDataLayerBase)clone).rules = this.rules.Clone();
    }

    protected void RemoveRules()
    {
      // Detach first so the dropped ruleset no longer calls back into this layer.
      if (this.Rules != null)
      {
        this.Rules.RulesUpdated -= this.OnRulesUpdated;
        this.Rules = null;
      }
    }

    #region Event handlers
    [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
    protected void OnRulesUpdated(object sender, EventArgs e)
    {
      this.InvokeMapDataLayerUpdated();
    }
    #endregion
  }
}
