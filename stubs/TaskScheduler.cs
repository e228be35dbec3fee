// Stand-in for the Windows Task Scheduler (the TaskScheduler package's classes), compiled into
// IRSTConfig where the build runs outside Windows. It holds only the members IRSTConfig calls.
// Each task is an XML file, <task name>.xml, in the folder that the IRST_TASKS variable names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>
    /// The task files written by Save use a reduced XML layout of this stub's own, not the Task
    /// Scheduler's task schema, so the task text that tests read follows this stub's layout.
    /// </summary>
    public enum TaskRunLevel { LUA, Highest }

    public enum TaskInstancesPolicy { Parallel, IgnoreNew }

    public enum TaskCreation { Create }

    public enum TaskLogonType { Group }

    public sealed class TaskService : IDisposable
    {
        public TaskFolder RootFolder
        {
            get
            {
                // The folder comes from the IRST_TASKS variable, and a missing or empty value
                // throws; the library's RootFolder returns the Task Scheduler's root folder and
                // needs no variable.
                string folder = Environment.GetEnvironmentVariable("IRST_TASKS");
                if (string.IsNullOrEmpty(folder))
                {
                    throw new InvalidOperationException("IRST_TASKS names no task folder");
                }
                return new TaskFolder(folder);
            }
        }

        /// <summary>
        /// searchAllFolders is ignored and only this one folder is searched; the library also
        /// searches subfolders when it is true.
        /// </summary>
        public Task FindTask(string name, bool searchAllFolders)
        {
            return RootFolder.Tasks.FirstOrDefault(task => task.Name == name);
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>
        /// Does nothing here; the library's TaskService releases its connection to the Task
        /// Scheduler on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class TaskFolder
    {
        private readonly string _path;

        internal TaskFolder(string path)
        {
            _path = path;
        }

        public IEnumerable<Task> Tasks
        {
            get
            {
                Directory.CreateDirectory(_path);
                return Directory.GetFiles(_path, "*.xml").Select(file => new Task(file)).ToArray();
            }
        }

        public void DeleteTask(string name)
        {
            string file = FileOf(name);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("No task of that name", name);
            }
            File.Delete(file);
        }

        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId, string password, TaskLogonType logonType)
        {
            if (File.Exists(FileOf(path)))
            {
                throw new IOException("A task of that name exists");
            }
            if (logonType == TaskLogonType.Group)
            {
                definition.Principal.GroupId = userId;
            }
            Directory.CreateDirectory(_path);
            Task task = new Task(FileOf(path));
            task.Save(definition);
            return task;
        }

        private string FileOf(string name)
        {
            return Path.Combine(_path, name + ".xml");
        }
    }

    public sealed class Task : IDisposable
    {
        private readonly string _file;
        private TaskDefinition _definition;

        internal Task(string file)
        {
            _file = file;
        }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(_file); }
        }

        public string Xml
        {
            get { return File.ReadAllText(_file); }
        }

        public TaskDefinition Definition
        {
            get
            {
                if (_definition == null)
                {
                    _definition = Load(XElement.Parse(Xml));
                }
                return _definition;
            }
        }

        public void RegisterChanges()
        {
            Save(Definition);
        }

        public void Dispose()
        {
        }

        internal void Save(TaskDefinition definition)
        {
            XElement principal = new XElement("Principal", new XElement("RunLevel", definition.Principal.RunLevel));
            if (definition.Principal.GroupId != null)
            {
                principal.AddFirst(new XElement("GroupId", definition.Principal.GroupId));
            }

            XElement task = new XElement("Task",
                new XElement("Description", definition.RegistrationInfo.Description),
                principal,
                new XElement("Triggers", definition.Triggers.Select(trigger => new XElement("LogonTrigger",
                    new XElement("Enabled", trigger.Enabled),
                    new XElement("Delay", XmlConvert.ToString(trigger.Delay))))),
                new XElement("Settings",
                    new XElement("MultipleInstances", definition.Settings.MultipleInstances),
                    new XElement("DisallowStartIfOnBatteries", definition.Settings.DisallowStartIfOnBatteries),
                    new XElement("StopIfGoingOnBatteries", definition.Settings.StopIfGoingOnBatteries)),
                new XElement("Actions", definition.Actions.Select(action => new XElement("Exec", action.Path))));
            File.WriteAllText(_file, task.ToString());
        }

        private static TaskDefinition Load(XElement task)
        {
            TaskDefinition definition = new TaskDefinition();
            definition.RegistrationInfo.Description = (string)task.Element("Description");
            definition.Principal.GroupId = (string)task.Element("Principal").Element("GroupId");
            definition.Principal.RunLevel = (TaskRunLevel)Enum.Parse(typeof(TaskRunLevel), (string)task.Element("Principal").Element("RunLevel"));
            foreach (XElement trigger in task.Element("Triggers").Elements())
            {
                definition.Triggers.Add(new LogonTrigger { Enabled = (bool)trigger.Element("Enabled"), Delay = XmlConvert.ToTimeSpan((string)trigger.Element("Delay")) });
            }
            XElement settings = task.Element("Settings");
            definition.Settings.MultipleInstances = (TaskInstancesPolicy)Enum.Parse(typeof(TaskInstancesPolicy), (string)settings.Element("MultipleInstances"));
            definition.Settings.DisallowStartIfOnBatteries = (bool)settings.Element("DisallowStartIfOnBatteries");
            definition.Settings.StopIfGoingOnBatteries = (bool)settings.Element("StopIfGoingOnBatteries");
            foreach (XElement action in task.Element("Actions").Elements())
            {
                definition.Actions.Add(new ExecAction((string)action));
            }
            return definition;
        }
    }

    public sealed class TaskDefinition
    {
        internal TaskDefinition()
        {
            RegistrationInfo = new TaskRegistrationInfo();
            Principal = new TaskPrincipal();
            Settings = new TaskSettings();
            Triggers = new List<LogonTrigger>();
            Actions = new List<ExecAction>();
        }

        public TaskRegistrationInfo RegistrationInfo { get; private set; }
        public TaskPrincipal Principal { get; private set; }
        public TaskSettings Settings { get; private set; }
        public List<LogonTrigger> Triggers { get; private set; }
        public List<ExecAction> Actions { get; private set; }
    }

    public sealed class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public sealed class TaskPrincipal
    {
        internal string GroupId { get; set; }
        public TaskRunLevel RunLevel { get; set; }
    }

    public sealed class TaskSettings
    {
        public TaskSettings()
        {
            MultipleInstances = TaskInstancesPolicy.IgnoreNew;
            DisallowStartIfOnBatteries = true;
            StopIfGoingOnBatteries = true;
        }

        public bool DisallowStartIfOnBatteries { get; set; }
        public bool StopIfGoingOnBatteries { get; set; }
        public TaskInstancesPolicy MultipleInstances { get; set; }
    }

    public sealed class LogonTrigger : IDisposable
    {
        public LogonTrigger()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
        public TimeSpan Delay { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class ExecAction : IDisposable
    {
        public ExecAction(string path)
        {
            Path = path;
        }

        internal string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
