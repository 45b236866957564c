/*
 * Event arguments wrapping one value of any type T, stored readonly at construction and exposed as
 * Object.
 */
using System;

namespace SmartDeviceCommunicator.Domain
{
    public class GenricEventArgs<T> : EventArgs
    {
        private readonly T _obj;

        public GenricEventArgs(T obj) 
        { 
            this._obj = obj;
        }

        public T Object
        { 
            get { return _obj; }
        }
    }
}
