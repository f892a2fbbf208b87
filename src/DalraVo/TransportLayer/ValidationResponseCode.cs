namespace DalraVo.TransportLayer
{
    // SUCCESS and SYSTEM_ERROR are HTTP status codes of the receipt validation server;
    // the others are the "status" values of its ValidateResponseData body.
    public static class ValidationResponseCode
    {
        public const int SUCCESS = 200;
        public const int SYSTEM_ERROR = 500;

        public const int INTERNAL_SERVER_ERROR = 1000;
        public const int INVALID_TOKEN_ERROR = 1001;
        public const int PRODUCT_MISMATCH_ERROR = 1002;
        public const int TOKEN_NOT_FOUND_ERROR = 1003;
        public const int TIMEOUT = 1004;
        public const int CONFIG_NOT_FOUND = 1005;
    }
}
