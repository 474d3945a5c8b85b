// Stand-in for Electron's main process, the host program that runs the agent inside Electron:
// Electron itself can't be had here. Like the host, it serves the socket.io bridge on a free
// port and starts the built agent with /electronPort=<port>. It prints each event the agent sends,
// one line each, and clicks the tray menu item whose label it reads on a line of standard input.
// Usage: node host.js [path of the built agent]
const { spawn } = require('child_process');
const path = require('path');
const readline = require('readline');
const server = require('http').createServer();
const io = require('socket.io')(server);

const agentPath = path.resolve(process.argv[2] || path.join(__dirname, '../../Tallevio.Agent.Server/bin/Debug/net10.0/Tallevio.Agent.Server'));
let bridge = null;
let menuItems = [];

const flatten = items => items.flatMap(item => [item, ...flatten(item.submenu || [])]);

io.on('connection', socket => {
  bridge = socket;
  socket.use(([event, ...args], next) => {
    console.log(`${event} ${JSON.stringify(args)}`);
    if (event === 'create-tray') {
      menuItems = flatten(args[1] || []);
    }
    next();
  });
});

readline.createInterface({ input: process.stdin }).on('line', label => {
  const item = menuItems.find(menuItem => menuItem.label === label.trim());
  if (item && bridge) {
    bridge.emit('trayMenuItemClicked', item.id);
  } else {
    console.log(`no menu item ${label}`);
  }
});

server.listen(0, 'localhost', () => {
  const agent = spawn(agentPath, [`/electronPort=${server.address().port}`], { cwd: path.dirname(agentPath), stdio: ['ignore', 2, 2] });
  agent.on('exit', code => {
    console.log(`agent exited ${code}`);
    process.exit(0);
  });
});
