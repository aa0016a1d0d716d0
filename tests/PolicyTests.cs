/*
 * Tests the IMapViewPolicy extension methods with FakePolicy, which records the messages passed to
 * its factories and placed into its context. FailingOnce delegates throw on their first call and
 * return on the next, so a returned value proves the call was retried through the policy. Further
 * tests check that every extension refuses a null policy and that InnerExceptions walks an
 * exception chain.
 */
using System;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Policies;
using Xunit;

namespace Ixdalin.MapView.Core.Tests
{
    public class PolicyTests
    {
        [Fact]
        public async Task ExtensionsPutTheMessageIntoTheContextAndHandItToTypedFactories()
        {
            var policy = new FakePolicy();

            // Typed overloads return the retried call's result and hand their message to the
            // factory as well as the context; untyped ones only fill the context, as the two
            // asserts show.
            Assert.Equal(1, await policy.ReconnectAsync(FailingOnce(1), "reconnect typed"));
            await policy.ReconnectAsync((Func<Task>)FailingOnce(0), "reconnect");
            Assert.Equal(2, await policy.ExecuteAsync(FailingOnce(2), "execute typed"));
            await policy.ExecuteAsync((Func<Task>)FailingOnce(0), "execute");

            Assert.Equal(new[] { "reconnect typed", "execute typed" }, policy.FactoryMessages);
            Assert.Equal(new object[] { "reconnect typed", "reconnect", "execute typed", "execute" }, policy.ContextMessages);
        }

        [Fact]
        public async Task ExtensionsRefuseANullPolicy()
        {
            IMapViewPolicy policy = null;

            // Every extension checks its policy argument itself, so a null policy throws
            // ArgumentNullException before anything runs.
            await Assert.ThrowsAsync<ArgumentNullException>(() => policy.ReconnectAsync(() => Task.FromResult(0), "m"));
            await Assert.ThrowsAsync<ArgumentNullException>(() => policy.ReconnectAsync(() => Task.CompletedTask, "m"));
            await Assert.ThrowsAsync<ArgumentNullException>(() => policy.ExecuteAsync(() => Task.FromResult(0), "m"));
            await Assert.ThrowsAsync<ArgumentNullException>(() => policy.ExecuteAsync(() => Task.CompletedTask, "m"));
            await Assert.ThrowsAsync<ArgumentNullException>(() => policy.HandleAsync(new Exception(), "m"));
        }

        [Fact]
        public void InnerExceptionsWalksTheChainFromTheExceptionItself()
        {
            var innermost = new ArgumentException("c");
            var middle = new InvalidOperationException("b", innermost);
            var outer = new Exception("a", middle);

            // The sequence starts with the exception itself and then follows InnerException down
            // to the innermost.
            Assert.Equal(new[] { outer, middle, innermost }, outer.InnerExceptions());
        }

        private static Func<Task<int>> FailingOnce(int result)
        {
            var calls = 0;
            // calls is captured separately for each delegate, so each one fails only on its own
            // first call.
            return () => ++calls == 1 ? throw new InvalidOperationException() : Task.FromResult(result);
        }
    }
}
