// Stand-in for HellBrick.Collections (not served here): only the members that MfpService calls.
// A first-in first-out async queue over an unbounded System.Threading.Channels channel.
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace HellBrick.Collections
{
    public interface IAsyncCollection<T>
    {
        void Add(T item);

        /// <summary>
        /// Waits for the next item; throws OperationCanceledException when the token is cancelled.
        /// </summary>
        ValueTask<T> TakeAsync(CancellationToken cancellationToken);
    }

    public class AsyncQueue<T> : IAsyncCollection<T>
    {
        private readonly Channel<T> _channel = Channel.CreateUnbounded<T>();

        public void Add(T item)
        {
            _channel.Writer.TryWrite(item);
        }

        public ValueTask<T> TakeAsync(CancellationToken cancellationToken)
        {
            return _channel.Reader.ReadAsync(cancellationToken);
        }
    }
}
