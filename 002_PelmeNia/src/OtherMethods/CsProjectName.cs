/*
 * Works both as a project record and as its own loader. GetProject asks the factory for an
 * "APISale" client, sends a GET to "AppModuleSale/ProjectList" and deserializes the body with
 * Newtonsoft.Json. ReturnList copies each loaded item into a new instance built with this object's
 * factory, so each returned item can load again.
 */
using PelmeNia.APIDataTransfer;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelmeNia.OtherMethods
{
    public class CsProjectName
    {
        private readonly IApiPathFactory _apiPathFactory;
        /// <summary>
        /// The only constructor needs a factory. Newtonsoft.Json therefore calls it with null for
        /// items it creates, and ReturnList rebuilds those items with a real factory.
        /// </summary>
        public CsProjectName(IApiPathFactory apiPathFactory)
        {
            _apiPathFactory = apiPathFactory;
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Color { get; set; }
        public string Icon { get; set; }
        public string AppHost { get; set; }
        /// <summary>
        /// Copies the six data properties one by one. Adding a property means adding its copy line
        /// here too.
        /// </summary>
        public async Task<List<CsProjectName>> ReturnList()
        {
            List<CsProjectName> apiResponse = await GetProject();
            List<CsProjectName> userList = new List<CsProjectName>();
            foreach (var item in apiResponse)
            {
                CsProjectName appMod = new CsProjectName(_apiPathFactory);
                appMod.Id = item.Id;
                appMod.Name = item.Name;
                appMod.AppHost = item.AppHost;
                appMod.Path = item.Path;
                appMod.Color = item.Color;
                appMod.Icon = item.Icon;
                userList.Add(appMod);
            }

            return userList;
        }
        public async Task<List<CsProjectName>> GetProject()
        {
            var projects = new List<CsProjectName>();

            // The client comes from an awaited call before the GET is sent. The using statement
            // disposes the response at the end of the method.
            using var response = await (await _apiPathFactory.CreateClient("APISale", false, true)).GetAsync("AppModuleSale/ProjectList");
            var apiResponse = await response.Content.ReadAsStringAsync();

            // On a non-success status the body is read but ignored, and the empty list created
            // above is returned.
            if (response.IsSuccessStatusCode)
            {
                projects = JsonConvert.DeserializeObject<List<CsProjectName>>(apiResponse);
            }
            return projects;
        }
    }
}
