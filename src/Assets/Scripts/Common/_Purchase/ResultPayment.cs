/*
 * Result record passed to purchase callbacks: the phase of the flow it came from, a status, an
 * optional message, recovered items and a detail stat.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Quarotor.Common.Purchase {
    public class ResultPayment {
        public enum Phase {
            CheckReceipt = -2,
            Retry = -1,
            Init,
            Start,
            Update,
            Finish,
        }
        /// <summary>
        /// Status values are explicit: Success is 10, the failures are 1 to 5, and the zero default
        /// is None.
        /// </summary>
        public enum Status {
            None = 0,
            Success = 10,
            Error = 1,
            Timeout = 2,
            NetworkError = 3,
            Unknown = 4,
            MarketError = 5
        }
        
        public Phase phase;
        public Status status;
        public string msg;
        public List<PurchaseItem> items;
        public PurchaseResultStat statDetail = PurchaseResultStat.None;
    }
}
