using System.Collections.Generic;
using TreasureChest;
using TreasureChest.Policies;
using Xunit;

namespace Tests.Stubs
{
    public class TreasureChestTests
    {
        public interface IClock { int Now { get; } }

        public class FixedClock : IClock
        {
            public int Now { get { return 42; } }
        }

        public interface IGreeter { string Greet(); }

        public class Greeter : IGreeter
        {
            private readonly string name;
            private readonly IClock clock;

            public Greeter(string name, IClock clock)
            {
                this.name = name;
                this.clock = clock;
            }

            public string Greet() { return name + "@" + clock.Now; }
        }

        public interface IGreeterFactory
        {
            IGreeter CreateGreeter(string name);
            void Destroy(object component);
        }

        public class ClockReader
        {
            public ClockReader(IClock clock) { Clock = clock; }
            public IClock Clock { get; }
        }

        private class SampleExtension : ChestExtensionBase, IAfterComponentCreatedPolicy
        {
            public readonly List<object> Created = new List<object>();

            public override void Initialize(IChestMaster chest)
            {
                base.Initialize(chest);
                Chest.Add<IClock, FixedClock>().AddTransient<ClockReader>()
                    .AddTransient<IGreeter, Greeter>().AddFactory<IGreeterFactory>();
            }

            public void AfterCreated(object instance, IRegistrationHandler registrationHandler)
            {
                Created.Add(instance);
            }
        }

        [Fact]
        public void InstalledExtensionFillsConstructorWithRegisteredComponent()
        {
            using (var chest = new Chest())
            {
                chest.Install(new SampleExtension());
                using (Lease<ClockReader> reader = chest.Fetch<ClockReader>())
                {
                    Assert.IsType<FixedClock>(reader.Instance.Clock);
                    Assert.Same(reader.Instance.Clock, chest.Fetch<IClock>().Instance);
                }
            }
        }

        [Fact]
        public void TypedFactoryPassesItsArgumentToTheConstructor()
        {
            using (var chest = new Chest())
            {
                chest.Install(new SampleExtension());
                IGreeterFactory factory = chest.Fetch<IGreeterFactory>().Instance;
                IGreeter greeter = factory.CreateGreeter("ana");
                Assert.Equal("ana@42", greeter.Greet());
                Assert.NotSame(greeter, factory.CreateGreeter("ana"));
                factory.Destroy(greeter);
            }
        }

        [Fact]
        public void CreationPolicySeesEveryCreatedComponent()
        {
            var extension = new SampleExtension();
            using (var chest = new Chest())
            {
                chest.Install(extension);
                ClockReader first = chest.Fetch<ClockReader>();
                ClockReader second = chest.Fetch<ClockReader>();
                Assert.Equal(new object[] { first.Clock, first, second }, extension.Created);
            }
        }
    }
}
