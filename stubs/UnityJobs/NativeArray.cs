// Stand-in for Unity.Collections: NativeArray over a managed array (copies share storage); not Unity's code.
using System;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }

    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        T[] items;

        /// <summary>
        /// Allocator and options are ignored and the items always start zeroed, even with
        /// UninitializedMemory, whose contents Unity leaves unset.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) =>
            items = new T[length];

        public NativeArray(T[] array, Allocator allocator) => items = (T[])array.Clone();

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public int Length => items.Length;
        public bool IsCreated => items != null;

        public void CopyFrom(T[] array)
        {
            if (array.Length != Length)
                throw new ArgumentException("source and destination length must be the same");
            Array.Copy(array, items, Length);
        }

        public void CopyTo(T[] array)
        {
            if (array.Length != Length)
                throw new ArgumentException("source and destination length must be the same");
            Array.Copy(items, array, Length);
        }

        public T[] ToArray() => (T[])items.Clone();

        public void Dispose() => items = null;
    }
}
