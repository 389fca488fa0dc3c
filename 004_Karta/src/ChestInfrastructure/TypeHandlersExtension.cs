/*
 * Registers every ITypeHandler implementation in the chest, through the Chest property, after the
 * base initialization.
 */
using Valtenor.Common.Props;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class TypeHandlersExtension : ChestExtensionBase
    {
        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            Chest.AddCustom.AllImplementationsOf<ITypeHandler>().Done.Done();
        }
    }
}
