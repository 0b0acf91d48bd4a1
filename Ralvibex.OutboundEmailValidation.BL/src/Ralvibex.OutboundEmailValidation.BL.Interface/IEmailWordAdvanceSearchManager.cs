/*
 * Internal contract with three operations, one each for attachment, body and subject. All take
 * FileSearchInputs and a SearchValidator and return lists of SearchResults.
 */
using BravaTo.Searcher;
using BravaTo.Searcher.Model;
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Interface
{
    internal interface IEmailWordAdvanceSearchManager
    {
        List<SearchResults> AttachmentAdvanceSearchManager(FileSearchInputs param, SearchValidator attachmentSearchValidator);

        List<SearchResults> BodyAdvanceSearchManager(FileSearchInputs param, SearchValidator attachmentSearchValidator);

        List<SearchResults> SubjectAdvanceSearchManager(FileSearchInputs param, SearchValidator attachmentSearchValidator);
    }
}
