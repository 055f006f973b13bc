/*
 * Result envelopes from services: a success flag and a message, optionally with a typed payload
 * and a permission list, plus a generic key/value pair.
 */
using System.Collections.Generic;

namespace InfrastructureLayer.Models.Responce
{
    public class ResponceModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }

    public class ResponceEntityModel<T> : ResponceModel
    {
        public T Entity { get; set; }
        public List<int> Permission { get; set; }
    }
}

namespace InfrastructureLayer.Models
{
    public class KeyValue<TKey, TValue>
    {
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
