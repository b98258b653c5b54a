/*
 * Tags a property with a comma-separated list of transaction keys, such as "04:21", kept unparsed
 * in a readonly field.
 */
using System;

namespace CDAnetMessage
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SetOnlyIfExistInTxnAttribute : Attribute
    {
        public readonly string TransactionsPropertyExistIn;

        public SetOnlyIfExistInTxnAttribute(string transactionsPropertyExistIn)
        {
            TransactionsPropertyExistIn = transactionsPropertyExistIn;
        }
    }
}
