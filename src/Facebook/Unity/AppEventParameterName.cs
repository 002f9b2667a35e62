namespace Facebook.Unity {

    /// <summary>
    /// A collection of common event parameter names values for Facebook SDK predefined events.
    /// </summary>
    public static class AppEventParameterName {

        /// <summary>
        /// Event parameter that applies to content_ids
        /// </summary>
        public const string ContentID = "fb_content_id";

        /// <summary>
        /// Event parameter that applies to content_type
        /// </summary>
        public const string ContentType = "fb_content_type";

        /// <summary>
        /// Event parameter that specifies currency
        /// </summary>
        public const string Currency = "fb_currency";

        /// <summary>
        /// Event parameter that specifies description
        /// </summary>
        public const string Description = "fb_description";

        /// <summary>
        /// Event parameter that specifies level
        /// </summary>
        public const string Level = "fb_level";

        /// <summary>
        /// Event parameter that specifies max_rating_value
        /// </summary>
        public const string MaxRatingValue = "fb_max_rating_value";

        /// <summary>
        /// Event parameter that specifies num_items
        /// </summary>
        public const string NumItems = "fb_num_items";

        /// <summary>
        /// Event parameter that specifies payment_info_available
        /// </summary>
        public const string PaymentInfoAvailable = "fb_payment_info_available";

        /// <summary>
        /// Event parameter that specifies registration_method
        /// </summary>
        public const string RegistrationMethod = "fb_registration_method";

        /// <summary>
        /// Event parameter that specifies search_string
        /// </summary>
        public const string SearchString = "fb_search_string";

        /// <summary>
        /// Event parameter that specifies success
        /// </summary>
        public const string Success = "fb_success";
    }

}
