/*
 * Reply to a print job, which tests expect serialized as {}.
 */
namespace SolrirexAgent.Models;

public class PrintingJobCreated
{
}
