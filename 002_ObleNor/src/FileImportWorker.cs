/*
 * Plain data holder pairing a list of import strings with a status flag.
 */
using System.Collections.Generic;

namespace ObleNor
{
    class FileImportWorker
    {

        public List<string> ImportFiles { get; set; }
        public bool Status { get; set; }

    }


}
