namespace ArchestrA.AlarmGrid.Common.Constants
{
    internal class TimeFormatConst
    {
        /// <summary>
        /// These arrays work by index. Entry i of NETDateFormat and entry i of GalletoDateFormat
        /// are the same format, so both must be reordered together. Index 0 is empty, meaning no
        /// date part.
        /// </summary>
        public static readonly string [] NETDateFormat =
        {
            "",
            "dd MMM yyyy",
            "dd MMM yy",
            "dd MMM",
            "MMM dd yyyy",
            "MMM dd",
            "yyyy MMM dd",
            "yy MMM dd",
            "dd MMMM yyyy",
            "dd MMMM yy",
            "dd MMMM",
            "MMMM dd",
            "yy MMMM dd",
            "yyyy MMMM dd",
            "dd-MM-yyyy",        
            "dd-MM-yy",          
            "dd.MM.yyyy",        
            "dd.MM.yy",          
            "MM-dd-yyyy",        
            "MM-dd-yy",          
            "yyyy-MM-dd",          
            "yy-MM-dd"          

        };

        /// <summary>
        /// Runs in parallel with GalletoTimeFormat. Index 0 is empty, meaning no time part. fff
        /// gives milliseconds.
        /// </summary>
        public static readonly string[] NETTimeFormat = 
        {
            "",
            "HH:mm",
            "hh:mm tt",
            "HH:mm:ss",
            "hh:mm:ss tt",
            "HH:mm:ss.fff",
            "hh:mm:ss.fff tt"
        };

        /// <summary>
        /// The same date layouts written with percent tokens, one per .NET entry at the same index.
        /// </summary>
        public static readonly string [] GalletoDateFormat =
        {
            "",
            "%d %b %Y",
            "%d %b %y",
            "%d %b",
            "%b %d %Y",
            "%b %d",
            "%Y %b %d",
            "%y %b %d",
            "%d %B %Y",
            "%d %B %y",
            "%d %B",
            "%B %d",
            "%y %B %d",
            "%Y %B %d",
            "%d-%m-%Y",        
            "%d-%m-%y",          
            "%d.%m.%Y",        
            "%d.%m.%y",          
            "%m-%d-%Y",        
            "%m-%d-%y",          
            "%Y-%m-%d",          
            "%y-%m-%d",          
        };

        /// <summary>
        /// The same time layouts written with percent tokens. %s here stands where .NET uses fff.
        /// </summary>
        public static readonly string [] GalletoTimeFormat =
        {
            "",
            "%H:%M",
            "%I:%M %p",
            "%H:%M:%S",
            "%I:%M:%S %p",
            "%H:%M:%S.%s",
            "%I:%M:%S.%s %p"
        };

        /// <summary>
        /// Format tokens a .NET pattern can contain. Each longer token comes before the shorter one
        /// it starts with, such as MMMM before MMM before MM, and yyyy before yy. A scan in this
        /// order therefore matches the longest token first.
        /// </summary>
        public static readonly string[] NETTimeFormatTag = 
        {
            "MMMM",
            "MMM",
            "MM",    
            "dd",    
            "yyyy",  
            "yy",    
            "HH",        
            "hh",        
            "mm",    
            "ss",    
            "fff",   
            "tt"
        };
    }
}
