/*
 * Extension methods on the log4net logger that write a caption and then the object as two separate
 * entries at the same level. The object therefore goes through log4net's own rendering. Declaring
 * them in the log4net namespace makes them visible wherever that namespace is imported.
 */
namespace log4net
{
    public static class Log4NetExtensions
    {
        public static void DebugMessage(this ILog logger, string message, object obj)
        {
            logger.Debug(message);
            logger.Debug(obj);
        }

        public static void InfoMessage(this ILog logger, string message, object obj)
        {
            logger.Info(message);
            logger.Info(obj);
        }

        public static void WarningMessage(this ILog logger, string message, object obj)
        {
            logger.Warn(message);
            logger.Warn(obj);
        }

        public static void ErrorMessage(this ILog logger, string message, object obj)
        {
            logger.Error(message);
            logger.Error(obj);
        }

        public static void FatalMessage(this ILog logger, string message, object obj)
        {
            logger.Fatal(message);
            logger.Fatal(obj);
        }
    }
}
