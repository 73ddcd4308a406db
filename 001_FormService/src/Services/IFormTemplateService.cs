/*
 * Contract for listing form templates and opening one by guid and optional revision.
 */
using System.Collections.Generic;
using System.IO;
using FormService.Models;

namespace FormService.Services
{
    public interface IFormTemplateService
    {
        List<FormTemplate> GetTemplates();

        Stream GetTemplateStream(string guid, int? revision);
    }
}
