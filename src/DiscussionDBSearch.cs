/*
 * Extends DiscussionDB with a message's content and id, plus a flag saying whether a search
 * matched one.
 */
using System;

namespace Bravarel
{
    public class DiscussionDBSearch: DiscussionDB
    {
        public String contenuMessage { get; set; }
        public bool isMessageFound { get; set; }
        public String idMessageFound { get; set; }
         
        public DiscussionDBSearch()
            : base()
        { 
        
        }
        
    }
}
