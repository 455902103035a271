/*
 * Plain holder for three strings exposed as Left, Middle and Right. No constructor sets them, so
 * all three start null until assigned.
 */
using System;

namespace AnnotationEngine.API.Types
{
    /// <summary>
    /// Stamp class to containe stamp text
    /// </summary>
    public class Stamp
    {
        private String left;
        private String middle;
        private String right;

        public String Left
        {
            get { return left; }
            set { left = value; }
        }

        public String Middle
        {
            get { return middle; }
            set { middle = value; }
        }

        public String Right
        {
            get { return right; }
            set { right = value; }
        }

    }
}
