/*
 * Tests small Core helpers: a composite async disposer in its collecting and fail-fast modes, an
 * async disposable that swallows errors, a reconnect task's wait, property-change notification,
 * command descriptor equality, error codes and descriptor argument checks. The composite tests
 * share _disposed, which each recorder built by Disposable appends its id to when disposed, so
 * both the order of disposal and which disposers ran can be asserted. xUnit builds a new instance
 * for every test method, so the list always starts empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MapView.Core.Commands;
using Ixdalin.MapView.Core.Events;
using Xunit;

namespace Ixdalin.MapView.Core.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Holds ids in the order their disposers ran; it is per test because xUnit constructs the
        /// class anew for each method.
        /// </summary>
        private readonly List<int> _disposed = new List<int>();

        [Fact]
        public async Task CompositeDisposesAllAndAggregatesTheFailures()
        {
            var first = new InvalidOperationException();
            var third = new InvalidOperationException();
            // Disposers 1 and 3 throw and 2 succeeds; in the default mode all three must still be
            // run.
            var composite = new CompositeAsyncDisposable(new[] { Disposable(1, first), Disposable(2), Disposable(3, third) });

            var error = await Assert.ThrowsAsync<AggregateException>(() => composite.DisposeAsync().AsTask());

            Assert.Equal(new[] { 1, 2, 3 }, _disposed);
            // Failures are gathered in disposal order, so the aggregate holds first then third,
            // with nothing for disposer 2.
            Assert.Equal(new[] { first, third }, error.InnerExceptions);
        }

        [Fact]
        public async Task CompositeStopsAtTheFirstFailureWhenAsked()
        {
            var first = new InvalidOperationException();
            // With throwOnFirstError the original exception is rethrown unwrapped and disposal
            // stops before disposer 2.
            var composite = new CompositeAsyncDisposable(new[] { Disposable(1, first), Disposable(2) }, throwOnFirstError: true);

            Assert.Same(first, await Assert.ThrowsAsync<InvalidOperationException>(() => composite.DisposeAsync().AsTask()));
            Assert.Equal(new[] { 1 }, _disposed);
        }

        [Fact]
        public async Task AsyncDisposableSwallowsItsActionsException()
        {
            var ran = false;

            // The test passes only if this await completes normally, so the action's exception
            // must not escape DisposeAsync.
            await new AsyncDisposable(() =>
            {
                ran = true;
                throw new InvalidOperationException();
            }).DisposeAsync();

            Assert.True(ran);
        }

        [Fact]
        public async Task ReconnectTaskWaitCancelsTheTasksToken()
        {
            var source = new CancellationTokenSource();
            // The wrapped delay never ends by itself; only cancelling source can finish it, so a
            // TaskCanceledException shows WaitAsync cancelled the token it was given.
            var reconnectTask = new ReconnectTask(Task.Delay(Timeout.Infinite, source.Token), source);

            await Assert.ThrowsAsync<TaskCanceledException>(() => reconnectTask.WaitAsync());
        }

        [Fact]
        public void BindableBaseRaisesPropertyChangedOnlyOnAChange()
        {
            var bindable = new Bindable();
            var raised = new List<string>();
            bindable.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

            bindable.Name = "a";
            // The sequence a, a, b yields two notifications: null to "a" and "a" to "b"; the
            // repeated "a" must raise nothing.
            bindable.Name = "a";
            bindable.Name = "b";

            Assert.Equal(new[] { "Name", "Name" }, raised);
        }

        [Fact]
        public void CommandDescriptorsAreEqualByIdAndCanExecuteOnly()
        {
            var open = new CommandDescriptor { Id = "open", Name = "Open", CanExecute = true };

            // Name and Group differ here yet the descriptors are equal, because only Id and
            // CanExecute take part in equality.
            Assert.True(open.Equals(new CommandDescriptor { Id = "open", Name = "Unlock", Group = "doors", CanExecute = true }));
            Assert.False(open.Equals(new CommandDescriptor { Id = "open", Name = "Open", CanExecute = false }));
            Assert.False(open.Equals(new CommandDescriptor { Id = "close", Name = "Open", CanExecute = true }));
        }

        [Fact]
        public void ErrorHasErrorOnlyForANonZeroCode()
        {
            // A zero code means no error even with a message; a non-zero code alone is enough.
            Assert.False(new Error(0, "message").HasError);
            Assert.True(new Error(5).HasError);
        }

        /// <summary>
        /// Each row blanks one argument and gives, as refused, the parameter name the exception
        /// must carry.
        /// </summary>
        [Theory]
        [InlineData("", "name", "domain", "id")]
        [InlineData("id", "", "domain", "name")]
        [InlineData("id", "name", "", "domainId")]
        public void EventTypeDescriptorRefusesAnEmptyValue(string id, string name, string domainId, string refused)
        {
            Assert.Equal(refused, Assert.Throws<ArgumentNullException>(() => new EventTypeDescriptor(id, name, domainId)).ParamName);
        }

        /// <summary>
        /// The id is logged before any throw, so a failing disposer still counts as disposed.
        /// </summary>
        private IAsyncDisposable Disposable(int id, Exception failure = null)
        {
            return new RecordingDisposable(() =>
            {
                _disposed.Add(id);
                if (failure != null)
                {
                    throw failure;
                }
            });
        }

        /// <summary>
        /// Runs its action synchronously and returns a completed ValueTask, so an exception from
        /// the action leaves DisposeAsync directly.
        /// </summary>
        private sealed class RecordingDisposable : IAsyncDisposable
        {
            private readonly Action _dispose;

            public RecordingDisposable(Action dispose)
            {
                _dispose = dispose;
            }

            public ValueTask DisposeAsync()
            {
                _dispose();
                return default;
            }
        }

        /// <summary>
        /// SetProperty decides whether Name changed and raises PropertyChanged only then.
        /// </summary>
        private sealed class Bindable : BindableBase
        {
            private string _name;

            public string Name
            {
                get => _name;
                set => SetProperty(ref _name, value);
            }
        }
    }
}
