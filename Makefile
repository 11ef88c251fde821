# Builds AppletProxy and the stand-ins in stubs/ into build/, then the C#. `make test` runs the tests as well,
# `make example` the example on FOLDER (build/, which holds Sample.cpl, unless given).
CFLAGS = -Wall -shared -fPIC -Istubs -Wl,-rpath,'$$ORIGIN'
XVFB = xvfb-run -a
FOLDER = build

all: build/libcoredll.so build/libUser32.so build/libAppletProxy.so build/Sample.cpl
	dotnet build examples/ControlPanel

build/libcoredll.so: stubs/coredll.c stubs/windows.h
	mkdir -p build
	gcc $(CFLAGS) -o $@ $<

build/libUser32.so: stubs/User32.c stubs/windows.h
	mkdir -p build
	gcc $(CFLAGS) -o $@ $< -lgdiplus

build/libAppletProxy.so: src/AppletProxy/AppletProxy.c stubs/cpl.h build/libUser32.so
	gcc $(CFLAGS) -o $@ $< -Lbuild -lUser32

build/Sample.cpl: stubs/Sample.c stubs/cpl.h build/libUser32.so
	gcc $(CFLAGS) -o $@ $< -Lbuild -lUser32

test: all
	$(XVFB) dotnet test tests/AppletEngine.Tests

example: all
	LD_LIBRARY_PATH=build $(XVFB) mono examples/ControlPanel/bin/Debug/net48/ControlPanel.exe $(FOLDER)
