// Stand-in for the CircularBuffer NuGet package (CircularBuffer<T>), which is not served here.
// Written from its callers in WelraVel (Trace, TraceFactory): only the members they use, with the
// package's behaviour: a fixed-capacity ring; PushBack on a full buffer drops the front element,
// PushFront on a full buffer drops the back element; Front/Back/Pop* on an empty buffer throw;
// the indexer counts from the front.
using System;

namespace CircularBuffer
{
    public class CircularBuffer<T>
    {
        private readonly T[] _buffer;
        private int _start;
        private int _size;

        public CircularBuffer(int capacity)
        {
            if (capacity < 1)
                throw new ArgumentException("Circular buffer cannot have negative or zero capacity.", nameof(capacity));
            _buffer = new T[capacity];
        }

        public int Capacity => _buffer.Length;
        public int Size => _size;
        public bool IsFull => _size == Capacity;
        public bool IsEmpty => _size == 0;

        public T Front()
        {
            ThrowIfEmpty();
            return _buffer[_start];
        }

        public T Back()
        {
            ThrowIfEmpty();
            return _buffer[Slot(_size - 1)];
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= _size)
                    throw new IndexOutOfRangeException($"Cannot access index {index}. Buffer size is {_size}");
                return _buffer[Slot(index)];
            }
            set
            {
                if (index < 0 || index >= _size)
                    throw new IndexOutOfRangeException($"Cannot access index {index}. Buffer size is {_size}");
                _buffer[Slot(index)] = value;
            }
        }

        public void PushBack(T item)
        {
            if (IsFull)
            {
                _buffer[_start] = item;
                _start = (_start + 1) % Capacity;
            }
            else
            {
                _buffer[Slot(_size)] = item;
                _size++;
            }
        }

        public void PushFront(T item)
        {
            _start = (_start + Capacity - 1) % Capacity;
            _buffer[_start] = item;
            if (!IsFull)
                _size++;
        }

        public void PopBack()
        {
            ThrowIfEmpty("Cannot take elements from an empty buffer.");
            _buffer[Slot(_size - 1)] = default!;
            _size--;
        }

        public void PopFront()
        {
            ThrowIfEmpty("Cannot take elements from an empty buffer.");
            _buffer[_start] = default!;
            _start = (_start + 1) % Capacity;
            _size--;
        }

        private int Slot(int index) => (_start + index) % Capacity;

        private void ThrowIfEmpty(string message = "Cannot access an empty buffer.")
        {
            if (IsEmpty)
                throw new InvalidOperationException(message);
        }
    }
}
