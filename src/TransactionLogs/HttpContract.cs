/*
 * Route strings for the transaction log HTTP service, built entirely from compile-time constants.
 * Each public route is BaseRoute plus a slash plus a Partial segment, so the same segments can
 * serve as full paths or as relative templates. The braced RouteParameters value is what gets
 * embedded into route strings, while Parameters holds the bare names.
 */
namespace Calrara.Fx.TransactionLogs;
public class HttpContract
{
    private HttpContract() { }
    public class TransactionLogsService
    {

        public static class Routes
        {
            public const string BaseRoute = "api/transactionlogs";
            /// <summary>
            /// Partial.AddOrUpdateTransactionLog is empty, so this route is "api/transactionlogs/"
            /// with a trailing slash.
            /// </summary>
            public const string AddOrUpdateTransactionLog = BaseRoute + "/" + Partial.AddOrUpdateTransactionLog;
            public const string GetByTransactionId = BaseRoute + "/" + Partial.GetByTransactionId;
            public const string GetByTransactionIdAndName = BaseRoute + "/" + Partial.GetByTransactionIdAndName;
            public const string GetByTransactionIdAndRegion = BaseRoute + "/" + Partial.GetByTransactionIdAndRegion;
            /// <summary>
            /// Resolves to "api/transactionlogs/transactions/find", which has no transaction id
            /// segment.
            /// </summary>
            public const string GetByRegion = BaseRoute + "/" + Partial.Transactions + "/" + Partial.Find;
            public const string GetTransactionLogsByFilterAsync = BaseRoute + "/" + Partial.getTransactionLogsByFilter;
            public const string GetRegions = BaseRoute + "/" + Partial.getRegions;

            public static class RouteParameters
            {
                public const string TransactionId = "{transactionId}";
            }

            public static class Parameters
            {
                public const string TransactionId = "transactionId";
                public const string Name = "name";
                public const string Region = "region";
                public const string UpdateData = "updateData";
                public const string UpdateMessage = "updateMessage";
            }

            public static class Partial
            {
                public const string AddOrUpdateTransactionLog = "";
                /// <summary>
                /// Consts may refer to consts declared further down, so using Transactions and Find
                /// before their declarations compiles. For example, this one yields
                /// "transactions/{transactionId}".
                /// </summary>
                public const string GetByTransactionId = $"{Transactions}/{RouteParameters.TransactionId}";
                public const string GetByTransactionIdAndName = $"{Transactions}/{RouteParameters.TransactionId}" + "/" + "name";
                /// <summary>
                /// Shares the "find" suffix with GetByRegion and differs from it only by the
                /// "/{transactionId}" segment: "transactions/{transactionId}/find".
                /// </summary>
                public const string GetByTransactionIdAndRegion = $"{Transactions}/{RouteParameters.TransactionId}" + "/" + Find;
                public const string getTransactionLogsByFilter = "gettransactionlogsbyfilter";
                public const string getRegions = "getregions";
                public const string Transactions = "transactions";
                public const string Find = "find";
            }
        }
    }
}
